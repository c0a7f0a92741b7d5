/*
 * Builds a set armor configuration from a SetArmorVO. It copies the set's name, id, dragon type
 * and effect, and wraps the helmet, claw, tail and body each in an ArmorBase whose art_pkg is 0.
 * It also copies three groups, p2, p3 and p4, each holding two attribute names with multiplier
 * data. Multiplier data is built only for attribute names that are non-empty.
 */
using System;
using privetor;
		
		
public class SetArmorConfig
{
		public SetArmorConfig ()
		{
		}
		//copy方法
		public SetArmorConfig (SetArmorVO protoVO)
		{
				this.name = protoVO.name;
				this.id = protoVO.id;
				this.dragon_type = protoVO.dragon_type;
				this.effect = protoVO.effect;
				this.helmet = new ArmorBase (protoVO.helmet); 
				this.claw = new ArmorBase (protoVO.claw);
				this.tail = new ArmorBase (protoVO.tail);
				this.body = new ArmorBase (protoVO.body);
				this.p2_a1 = protoVO.p2_a1;
				this.p2_a2 = protoVO.p2_a2;
				this.p3_a1 = protoVO.p3_a1;
				this.p3_a2 = protoVO.p3_a2;
				this.p4_a1 = protoVO.p4_a1;
				this.p4_a2 = protoVO.p4_a2;
				// Everything is reset to null first, so a missing attribute name leaves its value
				// null.
				this.p2_v1 = this.p2_v2 = this.p3_v1 = this.p3_v2 = this.p4_v1 = this.p4_v2 = null;
				// These checks read the fields already copied above, so the name copies must run
				// first. If p3_a2 is "", p3_v2 stays null even when protoVO.p3_v2 holds data.
				if (!String.IsNullOrEmpty (p2_a1))
						this.p2_v1 = new DragonArmor.ArmorMultiplierData (protoVO.p2_v1);
				if (!String.IsNullOrEmpty (p2_a2))
						this.p2_v2 = new DragonArmor.ArmorMultiplierData (protoVO.p2_v2);
				if (!String.IsNullOrEmpty (p3_a1))
						this.p3_v1 = new DragonArmor.ArmorMultiplierData (protoVO.p3_v1);
				if (!String.IsNullOrEmpty (p3_a2))
						this.p3_v2 = new DragonArmor.ArmorMultiplierData (protoVO.p3_v2);
				if (!String.IsNullOrEmpty (p4_a1))
						this.p4_v1 = new DragonArmor.ArmorMultiplierData (protoVO.p4_v1);
				if (!String.IsNullOrEmpty (p4_a2))
						this.p4_v2 = new DragonArmor.ArmorMultiplierData (protoVO.p4_v2);

		} //function SetArmorConfig
	
		public string name;
		public int id;
		public string dragon_type;
		public string effect;
		public ArmorBase helmet;
		public ArmorBase claw;
		public ArmorBase tail;
		public ArmorBase body;
		public string p2_a1;
		public DragonArmor.ArmorMultiplierData p2_v1;
		public string p2_a2;
		public DragonArmor.ArmorMultiplierData p2_v2;
		public string p3_a1;
		public DragonArmor.ArmorMultiplierData p3_v1;
		public string p3_a2;
		public DragonArmor.ArmorMultiplierData p3_v2;
		public string p4_a1;
		public DragonArmor.ArmorMultiplierData p4_v1;
		public string p4_a2;
		public DragonArmor.ArmorMultiplierData p4_v2;
}
