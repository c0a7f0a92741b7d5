/// <summary>
/// Holds one dragon's stats, a parallel set of _setarmor values and its armour; the Helmet, Body,
/// Claw and Tail getters return the stored piece or a new default piece, and GetArmor picks among
/// them by name.
/// </summary>
public class GreatDragon
{
	public string type;
	public int level;

	public int life; 
	public int maximum_life;
	public float ranged_attack;
	public float melee_attack;
	
	public int defense;
	public int range;
	public int speed;
	public int load;

	public int maximum_life_setarmor;
	public float ranged_attack_setarmor;
	public float melee_attack_setarmor;
	
	public int defense_setarmor;
	public int range_setarmor;
	public int speed_setarmor;
	public int load_setarmor;
	
	public int recovery_rate;
	
	public bool is_in_city;
	public bool is_in_defense;
    public int transform;
	
	public string name;
	
	private DragonArmors _armors;
	public DragonArmors armors {
		get {
			return _armors;			
		}
		set {
			_armors = value;
		}
	}
	
	public bool IsInjured {
		get {
			// Any missing life counts, so 99 of 100 is injured.
			return life < maximum_life;
		}
	}
	
	public bool IsInjuredBadly {
		get {
			return DragonConstants.IsDragonInjuredBadly(maximum_life, life, level);
		}
	}

	/// <summary>
	/// The armour pieces, as DragonGear places their slots.
	/// </summary>
	public enum DragonArmorType { Body, Helmet, Tail, Claw }

	/// <summary>
	/// An unrecognised name falls back to the helmet.
	/// </summary>
	public DragonArmor GetArmor(string armorType) {
		switch(armorType) {
			case "helmet" : return Helmet;
			case "body" : return Body;
			case "claw" : return Claw;
			case "tail" : return Tail;
			default : return Helmet;
		}
	}
	
	/// <summary>
	/// The default piece is created on each read and not stored in armors, so changes to it are
	/// lost; armors itself must be non-null or this access throws.
	/// </summary>
	public DragonArmor Helmet {
		get {
			if (armors.helmet != null) {
				return armors.helmet;
			}
			return new DragonArmor() {armor_type = "helmet", dragon_type = "GreatDragon"};
		}
	}
	
	public DragonArmor Body {
		get {
			if (armors.body != null) {
				return armors.body;
			}
			return new DragonArmor() {armor_type = "body", dragon_type = "GreatDragon"};
		}
	}
	
	public DragonArmor Claw {
		get {
			if (armors.claw != null) {
				return armors.claw;
			}
			return new DragonArmor() {armor_type = "claw", dragon_type = "GreatDragon"};
		}
	}
	
	public DragonArmor Tail {
		get {
			if (armors.tail != null) {
				return armors.tail;
			}
			return new DragonArmor() {armor_type = "tail", dragon_type = "GreatDragon"};
		}
	}
}
