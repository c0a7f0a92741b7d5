				
// 装备套装（目前4个）					
public class DragonArmors
{
		/// <summary>
		/// A null slot means nothing is equipped there, because DragonArmor.Empty is null.
		/// </summary>
		public DragonArmor helmet;
		public DragonArmor claw;
		public DragonArmor tail;
		public DragonArmor body;

		// 构造函数
		public DragonArmors()
		{
		} //function DragonArmors


		public static int SlotCount {
			// Stays at 4 to match the helmet, claw, tail and body fields.
			get { return 4; }
		}

		public int ArmorCount {
			get {
				// Counts the non-null slots, so it ranges from 0 to 4.
				int count = 0;
				if (helmet != DragonArmor.Empty)
					count++;
				if (claw != DragonArmor.Empty)
					count++;
				if (tail != DragonArmor.Empty)
					count++;
				if (body != DragonArmor.Empty)
					count++;
				return count;
			}
		}
		// 是否是激活的套装
		public bool SetArmorWore {
			get {
				// True only when all four slots are filled and share the helmet's set id, and that
				// id is not zero. For example, ids 7, 7, 7, 7 give true, ids 7, 7, 7, 0 give
				// false, and a helmet id of 0 gives false.
				if (claw == null || body == null || tail == null || helmet == null)
					return false;
				if (helmet.set_armor_id == 0)
					return false;
				int set_armor_id = helmet.set_armor_id;
				return claw.set_armor_id == set_armor_id && body.set_armor_id == set_armor_id && tail.set_armor_id == set_armor_id;
			}
		}

		/// <summary>
		/// 获取装备套装中特定属性之和（计算总的属性值时使用）
		/// </summary>
		/// <param name="type">属性类别</param>
		/// <returns>返回属性对象</returns>
		public DragonArmor.ArmorMultiplierData GetTotalAP(string type)
		{
			// Sums the flat a and the fraction p of the chosen stat over the filled slots. For
			// example, a helmet with life a 100 and p 0.05 plus a body with a 50 and p 0.1 give a
			// 150 and p 0.15. The keys are "life", "melee", "ranged", "range", "defense", "speed"
			// and "load". Note that "melee" and "ranged" differ from the icon names GetProperties
			// uses. Any other key returns a = 0 and p = 0.
			int total_a = 0;
			float total_p = 0;
			if (type == "life") {
				// A filled slot must have this stat object set, because only the slot itself is
				// checked for null.
				total_a = (helmet != DragonArmor.Empty ? helmet.life.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.life.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.life.a : 0)
					+ (body != DragonArmor.Empty ? body.life.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.life.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.life.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.life.p : 0)
					+ (body != DragonArmor.Empty ? body.life.p : 0);
			} else if (type == "melee") {
				total_a = (helmet != DragonArmor.Empty ? helmet.melee_attack.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.melee_attack.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.melee_attack.a : 0)
					+ (body != DragonArmor.Empty ? body.melee_attack.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.melee_attack.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.melee_attack.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.melee_attack.p : 0)
					+ (body != DragonArmor.Empty ? body.melee_attack.p : 0);
			} else if (type == "ranged") {
				total_a = (helmet != DragonArmor.Empty ? helmet.ranged_attack.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.ranged_attack.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.ranged_attack.a : 0)
					+ (body != DragonArmor.Empty ? body.ranged_attack.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.ranged_attack.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.ranged_attack.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.ranged_attack.p : 0)
					+ (body != DragonArmor.Empty ? body.ranged_attack.p : 0);
			} else if (type == "range") {
				total_a = (helmet != DragonArmor.Empty ? helmet.range.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.range.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.range.a : 0)
					+ (body != DragonArmor.Empty ? body.range.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.range.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.range.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.range.p : 0)
					+ (body != DragonArmor.Empty ? body.range.p : 0);
			} else if (type == "defense") {
				total_a = (helmet != DragonArmor.Empty ? helmet.defense.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.defense.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.defense.a : 0)
					+ (body != DragonArmor.Empty ? body.defense.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.defense.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.defense.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.defense.p : 0)
					+ (body != DragonArmor.Empty ? body.defense.p : 0);
			} else if (type == "speed") {
				total_a = (helmet != DragonArmor.Empty ? helmet.speed.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.speed.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.speed.a : 0)
					+ (body != DragonArmor.Empty ? body.speed.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.speed.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.speed.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.speed.p : 0)
					+ (body != DragonArmor.Empty ? body.speed.p : 0);
			}
			else if(type == "load")
			{
				total_a = (helmet != DragonArmor.Empty ? helmet.load.a : 0) 
					+ (claw != DragonArmor.Empty ? claw.load.a : 0) 
					+ (tail != DragonArmor.Empty ? tail.load.a : 0)
					+ (body != DragonArmor.Empty ? body.load.a : 0);
				total_p = (helmet != DragonArmor.Empty ? helmet.load.p : 0) 
					+ (claw != DragonArmor.Empty ? claw.load.p : 0) 
					+ (tail != DragonArmor.Empty ? tail.load.p : 0)
					+ (body != DragonArmor.Empty ? body.load.p : 0);
			}
			// Each call returns a new object, so callers can change it without touching the
			// armors.
			return new DragonArmor.ArmorMultiplierData (){a = total_a,p = total_p};
		}

}
