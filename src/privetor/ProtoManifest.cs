/*
 * Declares protobuf-net message contracts for a manifest. ProtoManifest is the root message:
 * required flags and numbers, many repeated lists, and a few optional nested messages. QuestsVO,
 * QuestVO, PermissionVO, RecommendedTroopsVO and RecommendedTroopVO are element types reached
 * through its lists, while ManifestIndex, ManifestHeadItem and ProtoRequirementsVO are not used by
 * the other classes here. The classes hold no logic; protobuf-net reads the ProtoMember attributes
 * to map each property to a numbered wire tag, and the bytes identify fields only by that number,
 * never by the Name strings. All nine classes implement IExtensible, so fields carrying tags they
 * do not declare survive a read and write cycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{

/// <summary>
/// Root contract; the ProtoContract Name only labels the message in schema terms, so renaming the
/// C# class does not change how existing bytes decode.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProtoManifest")]
public class ProtoManifest : global::ProtoBuf.IExtensible
{
	private bool _pvp;
	/// <summary>
	/// IsRequired = true makes protobuf-net write this field even when it holds false, so every
	/// serialized manifest carries tags 1 through 9 explicitly rather than relying on defaults.
	/// </summary>
	[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"pvp", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool pvp
	{
		get { return _pvp; }
		set { _pvp = value; }
	}
	private bool _open_alliance_gift;
	[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"open_alliance_gift", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool open_alliance_gift
	{
		get { return _open_alliance_gift; }
		set { _open_alliance_gift = value; }
	}
	private bool _open_alliance_request;
	[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"open_alliance_request", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool open_alliance_request
	{
		get { return _open_alliance_request; }
		set { _open_alliance_request = value; }
	}
	private bool _manifest_split_test;
	[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"manifest_split_test", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool manifest_split_test
	{
		get { return _manifest_split_test; }
		set { _manifest_split_test = value; }
	}
	private bool _item_split_test;
	[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"item_split_test", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool item_split_test
	{
		get { return _item_split_test; }
		set { _item_split_test = value; }
	}
	private bool _locale_split_test;
	[global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"locale_split_test", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool locale_split_test
	{
		get { return _locale_split_test; }
		set { _locale_split_test = value; }
	}
	private bool _dynamic_instant_train;
	[global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"dynamic_instant_train", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool dynamic_instant_train
	{
		get { return _dynamic_instant_train; }
		set { _dynamic_instant_train = value; }
	}
	private bool _user_survey_enabled;
	[global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"user_survey_enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool user_survey_enabled
	{
		get { return _user_survey_enabled; }
		set { _user_survey_enabled = value; }
	}
	private bool _open_samsung_gift;
	[global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"open_samsung_gift", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool open_samsung_gift
	{
		get { return _open_samsung_gift; }
		set { _open_samsung_gift = value; }
	}
	private int _alliance_member_limit;
	/// <summary>
	/// TwosComplement encodes the int as a plain varint: small non-negative values take one or two
	/// bytes, but any negative value is sign-extended to 64 bits and costs ten bytes.
	/// </summary>
	[global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"alliance_member_limit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public int alliance_member_limit
	{
		get { return _alliance_member_limit; }
		set { _alliance_member_limit = value; }
	}
	private int _multiplier;
	[global::ProtoBuf.ProtoMember(11, IsRequired = true, Name=@"multiplier", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public int multiplier
	{
		get { return _multiplier; }
		set { _multiplier = value; }
	}
	private double _garrison_boost;
	[global::ProtoBuf.ProtoMember(12, IsRequired = true, Name=@"garrison_boost", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public double garrison_boost
	{
		get { return _garrison_boost; }
		set { _garrison_boost = value; }
	}
	/// <summary>
	/// Get-only property over a readonly list; protobuf-net adds decoded elements into this
	/// existing instance, so merging a second payload into the same object appends buildings
	/// instead of replacing them.
	/// </summary>
	private readonly List<BuildingVO> _buildings = new List<BuildingVO>();
	/// <summary>
	/// No IsPacked is set, so each element is written as its own length-delimited entry under tag
	/// 13; an empty list writes nothing at all.
	/// </summary>
	[global::ProtoBuf.ProtoMember(13, Name=@"buildings", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<BuildingVO> buildings
	{
		get { return _buildings; }
	}

  	private readonly List<ResearchVO> _researchs = new List<ResearchVO>();
	[global::ProtoBuf.ProtoMember(14, Name=@"researchs", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<ResearchVO> researchs
	{
		get { return _researchs; }
	}
  
  	private readonly List<UnitVO> _units = new List<UnitVO>();
	[global::ProtoBuf.ProtoMember(15, Name=@"units", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<UnitVO> units
	{
		get { return _units; }
	}
  
  	private readonly List<TroopUnitLevelVO> _unit_levels = new List<TroopUnitLevelVO>();
	[global::ProtoBuf.ProtoMember(16, Name=@"unit_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<TroopUnitLevelVO> unit_levels
	{
		get { return _unit_levels; }
	}
  
  	private readonly List<DragonVO> _dragons = new List<DragonVO>();
	[global::ProtoBuf.ProtoMember(17, Name=@"dragons", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<DragonVO> dragons
	{
		get { return _dragons; }
	}
  
  	private readonly List<QuestsVO> _quests = new List<QuestsVO>();
	[global::ProtoBuf.ProtoMember(18, Name=@"quests", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<QuestsVO> quests
	{
		get { return _quests; }
	}
  
  	/// <summary>
  	/// Repeated string field: each string is written separately under tag 19, and the order of the
  	/// list is the order on the wire.
  	/// </summary>
  	private readonly List<string> _recommended_quests = new List<string>();
	[global::ProtoBuf.ProtoMember(19, Name=@"recommended_quests", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<string> recommended_quests
	{
		get { return _recommended_quests; }
	}
  
	/// <summary>
	/// Optional message with a null default: when the property is null nothing is written, and a
	/// payload without tag 20 leaves it null, so readers must check for null before use.
	/// </summary>
	private TroopRecoveryVO _troop_recovery;
	[global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"troop_recovery", DataFormat = global::ProtoBuf.DataFormat.Default)]
	[global::System.ComponentModel.DefaultValue(null)]
	public TroopRecoveryVO troop_recovery
	{
		get { return _troop_recovery; }
		set { _troop_recovery = value; }
	}
  	private readonly List<PermissionVO> _permissions = new List<PermissionVO>();
	[global::ProtoBuf.ProtoMember(21, Name=@"permissions", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<PermissionVO> permissions
	{
		get { return _permissions; }
	}
  
  	/// <summary>
  	/// Unpacked repeated varints: each long gets its own tag-22 prefix, so a list of three values
  	/// such as 10, 20, 30 costs three tag bytes plus three one-byte varints.
  	/// </summary>
  	private readonly List<long> _level_for_mights = new List<long>();
	[global::ProtoBuf.ProtoMember(22, Name=@"level_for_mights", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public List<long> level_for_mights
	{
		get { return _level_for_mights; }
	}
  
  	private readonly List<ConstantVO> _constants = new List<ConstantVO>();
	[global::ProtoBuf.ProtoMember(23, Name=@"constants", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<ConstantVO> constants
	{
		get { return _constants; }
	}
  
  	private readonly List<SwitchVO> _switchs = new List<SwitchVO>();
	[global::ProtoBuf.ProtoMember(24, Name=@"switchs", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<SwitchVO> switchs
	{
		get { return _switchs; }
	}
  
  	private readonly List<StringValuePair> _common = new List<StringValuePair>();
	[global::ProtoBuf.ProtoMember(25, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<StringValuePair> common
	{
		get { return _common; }
	}
  
  	/// <summary>
  	/// Repeated bools are also unpacked here, so each true or false entry is written as a tag byte
  	/// followed by a one-byte varint.
  	/// </summary>
  	private readonly List<bool> _ruby_mine_switch = new List<bool>();
	[global::ProtoBuf.ProtoMember(26, Name=@"ruby_mine_switch", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<bool> ruby_mine_switch
	{
		get { return _ruby_mine_switch; }
	}
  
	/// <summary>
	/// Same optional pattern as troop_recovery: null is skipped on write and stays null when tag 27
	/// is absent.
	/// </summary>
	private RubyMineConfigVO _ruby_mine_config;
	[global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"ruby_mine_config", DataFormat = global::ProtoBuf.DataFormat.Default)]
	[global::System.ComponentModel.DefaultValue(null)]
	public RubyMineConfigVO ruby_mine_config
	{
		get { return _ruby_mine_config; }
		set { _ruby_mine_config = value; }
	}
  	private readonly List<AllianceRequestLimitationVO> _alliance_request_limitation = new List<AllianceRequestLimitationVO>();
	[global::ProtoBuf.ProtoMember(28, Name=@"alliance_request_limitation", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<AllianceRequestLimitationVO> alliance_request_limitation
	{
		get { return _alliance_request_limitation; }
	}
  
  	private readonly List<RecommendedTroopsVO> _recommended_troops = new List<RecommendedTroopsVO>();
	[global::ProtoBuf.ProtoMember(29, Name=@"recommended_troops", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<RecommendedTroopsVO> recommended_troops
	{
		get { return _recommended_troops; }
	}
  
  	private readonly List<SetArmorVO> _set_armors = new List<SetArmorVO>();
	[global::ProtoBuf.ProtoMember(30, Name=@"set_armors", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<SetArmorVO> set_armors
	{
		get { return _set_armors; }
	}
  
	private ArenaVO _arena;
	/// <summary>
	/// The order of attributes on a member makes no difference; DefaultValue(null) together with
	/// IsRequired = false gives the same skip-when-null behaviour as the other optional messages.
	/// </summary>
	[global::System.ComponentModel.DefaultValue(null)]  
	[global::ProtoBuf.ProtoMember(31, IsRequired = false, Name=@"arena", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public ArenaVO arena
	{
		get { return _arena; }
		set { _arena = value; }
	}
	private bool _open_sony_gift;
	/// <summary>
	/// Required flag declared after optional tags; tag numbers and IsRequired are independent, so
	/// tag 32 is always written even though it follows an optional field.
	/// </summary>
	[global::ProtoBuf.ProtoMember(32, IsRequired = true, Name=@"open_sony_gift", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public bool open_sony_gift
	{
		get { return _open_sony_gift; }
		set { _open_sony_gift = value; }
	}
	/// <summary>
	/// Required string with no initializer, so on a freshly constructed manifest it is null until a
	/// payload or caller sets it.
	/// </summary>
	private string _dragon_feeds;
	[global::ProtoBuf.ProtoMember(33, IsRequired = true, Name=@"dragon_feeds", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string dragon_feeds
	{
		get { return _dragon_feeds; }
		set { _dragon_feeds = value; }
	}
	private string _dragon_levels;
	[global::ProtoBuf.ProtoMember(34, IsRequired = true, Name=@"dragon_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string dragon_levels
	{
		get { return _dragon_levels; }
		set { _dragon_levels = value; }
	}
	private DragonSkillValueVO _dragon_skill_value;
	/// <summary>
	/// Required nested message; like the required strings above, it starts out null on a new
	/// instance and only gets a value from deserialization or an explicit assignment.
	/// </summary>
	[global::ProtoBuf.ProtoMember(35, IsRequired = true, Name=@"dragon_skill_value", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public DragonSkillValueVO dragon_skill_value
	{
		get { return _dragon_skill_value; }
		set { _dragon_skill_value = value; }
	}
  	private readonly List<WildnessProductionVO> _wildness_production = new List<WildnessProductionVO>();
	[global::ProtoBuf.ProtoMember(36, Name=@"wildness_production", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<WildnessProductionVO> wildness_production
	{
		get { return _wildness_production; }
	}
  
  	private readonly List<FeatureVO> _feature_flag = new List<FeatureVO>();
	[global::ProtoBuf.ProtoMember(37, Name=@"feature_flag", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<FeatureVO> feature_flag
	{
		get { return _feature_flag; }
	}
  
  	private readonly List<string> _item_blacklist = new List<string>();
	[global::ProtoBuf.ProtoMember(38, Name=@"item_blacklist", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<string> item_blacklist
	{
		get { return _item_blacklist; }
	}
  
  	private readonly List<int> _garrison_limit = new List<int>();
	/// <summary>
	/// Unpacked repeated int field: each entry gets its own tag-39 prefix and uses the same varint
	/// rules as alliance_member_limit, so negative limits are ten bytes each.
	/// </summary>
	[global::ProtoBuf.ProtoMember(39, Name=@"garrison_limit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public List<int> garrison_limit
	{
		get { return _garrison_limit; }
	}
  
	private DragonTrainVO _dragon_train;
	/// <summary>
	/// Required nested message at tag 40, null on a new instance until assigned or read.
	/// </summary>
	[global::ProtoBuf.ProtoMember(40, IsRequired = true, Name=@"dragon_train", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public DragonTrainVO dragon_train
	{
		get { return _dragon_train; }
		set { _dragon_train = value; }
	}
  	private readonly List<UnitRecoveryVO> _unit_recovery = new List<UnitRecoveryVO>();
	[global::ProtoBuf.ProtoMember(41, Name=@"unit_recovery", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public List<UnitRecoveryVO> unit_recovery
	{
		get { return _unit_recovery; }
	}
  
	/// <summary>
	/// The initializer matches DefaultValue(""), so an empty string is not written, and an object
	/// read from a payload without tag 42 holds the same value as a newly constructed one.
	/// </summary>
	private string _dragon_skills_map = string.Empty;
	[global::ProtoBuf.ProtoMember(42, IsRequired = false, Name=@"dragon_skills_map", DataFormat = global::ProtoBuf.DataFormat.Default)]
	[global::System.ComponentModel.DefaultValue("")]
	public string dragon_skills_map
	{
		get { return _dragon_skills_map; }
		set { _dragon_skills_map = value; }
	}
	private string _dragon_skill_levels = string.Empty;
	/// <summary>
	/// Tag 44 follows tag 42 directly in this class; since only numbers go on the wire, changing a
	/// tag breaks compatibility with stored data, while renaming the property does not.
	/// </summary>
	[global::ProtoBuf.ProtoMember(44, IsRequired = false, Name=@"dragon_skill_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
	[global::System.ComponentModel.DefaultValue("")]
	public string dragon_skill_levels
	{
		get { return _dragon_skill_levels; }
		set { _dragon_skill_levels = value; }
	}
	private int _laborers_per_level;
	/// <summary>
	/// With DefaultValue 0 and IsRequired = false, a value of 0 is not written, so a reader cannot
	/// distinguish an explicit 0 from an absent field.
	/// </summary>
	[global::ProtoBuf.ProtoMember(45, IsRequired = false, Name=@"laborers_per_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	[global::System.ComponentModel.DefaultValue((int)0)]
	public int laborers_per_level
	{
		get { return _laborers_per_level; }
		set { _laborers_per_level = value; }
	}
	private BuildingI18nStringParams _building_string;
	/// <summary>
	/// Optional nested message, written only when non-null and left null when tag 46 is absent.
	/// </summary>
	[global::ProtoBuf.ProtoMember(46, IsRequired = false, Name=@"building_string", DataFormat = global::ProtoBuf.DataFormat.Default)]
	[global::System.ComponentModel.DefaultValue(null)]
	public BuildingI18nStringParams building_string
	{
		get { return _building_string; }
		set { _building_string = value; }
	}
	private int _server_type;
	/// <summary>
	/// Same rule as laborers_per_level: 0 is the default and is omitted, so any non-zero value is
	/// the only thing that reaches the wire.
	/// </summary>
	[global::ProtoBuf.ProtoMember(47, IsRequired = false, Name=@"server_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	[global::System.ComponentModel.DefaultValue((int)0)]
	public int server_type
	{
		get { return _server_type; }
		set { _server_type = value; }
	}
  	/// <summary>
  	/// Holds fields whose tags the class does not declare; GetExtensionObject creates it only when
  	/// createIfMissing is true, so a message with no unknown fields never allocates one.
  	/// </summary>
  	private global::ProtoBuf.IExtension extensionObject;
	global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
	{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

	/// <summary>
	/// Index entry: four required fields, a klass string, a name string and two ints named offset
	/// and len, all written on every serialization even when empty or zero.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ManifestHeadItem")]
	public class ManifestHeadItem : global::ProtoBuf.IExtensible
	{
		private string _klass;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"klass", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string klass
		{
			get { return _klass; }
			set { _klass = value; }
		}
		private string _name;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		private int _offset;
		/// <summary>
		/// TwosComplement varint again; an offset of 300 takes two bytes, while a negative offset
		/// would take ten.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int offset
		{
			get { return _offset; }
			set { _offset = value; }
		}
		private int _len;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"len", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int len
		{
			get { return _len; }
			set { _len = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Pairs a required size integer with a repeated list of ManifestHeadItem entries; nothing in
	/// this class ties size to the number of items, so the two can differ.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ManifestIndex")]
	public class ManifestIndex : global::ProtoBuf.IExtensible
	{
		private int _size;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int size
		{
			get { return _size; }
			set { _size = value; }
		}
	
		/// <summary>
		/// Items are appended on merge like the other get-only lists, and each entry is written as
		/// its own nested message under tag 2.
		/// </summary>
		private readonly List<ManifestHeadItem> _items = new List<ManifestHeadItem>();
		[global::ProtoBuf.ProtoMember(2, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<ManifestHeadItem> items
		{
			get { return _items; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// A required type string paired with a repeated list of permission strings; an empty
	/// permission list writes only the type field.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PermissionVO")]
	public class PermissionVO : global::ProtoBuf.IExtensible
	{
		private string _type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string type
		{
			get { return _type; }
			set { _type = value; }
		}
		private readonly List<string> _permission = new List<string>();
		[global::ProtoBuf.ProtoMember(2, Name=@"permission", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<string> permission
		{
			get { return _permission; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Every scalar here is optional with a default of 0, so a requirement with only a level of 5
	/// serializes to tag 1 alone and decodes with time, ruby and population all at 0.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProtoRequirementsVO")]
	public class ProtoRequirementsVO : global::ProtoBuf.IExtensible
	{
		private int _level;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)0)]
		public int level
		{
			get { return _level; }
			set { _level = value; }
		}

		private int _time;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)0)]
		public int time
		{
			get { return _time; }
			set { _time = value; }
		}

		private float _ruby;
		/// <summary>
		/// FixedSize writes the float as four raw bytes whenever it is written; a ruby value of 0
		/// matches the default and is omitted entirely.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ruby", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float ruby
		{
			get { return _ruby; }
			set { _ruby = value; }
		}

	
		/// <summary>
		/// Repeated nested pairs under tag 5; dragon_levels, buildings, research and items below
		/// follow the same unpacked, append-on-merge pattern with tags 6, 7, 8 and 9.
		/// </summary>
		private readonly List<StringIntPair> _resources = new List<StringIntPair>();
		[global::ProtoBuf.ProtoMember(5, Name=@"resources", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringIntPair> resources
		{
			get { return _resources; }
		}
	
		private readonly List<StringIntPair> _dragon_levels = new List<StringIntPair>();
		[global::ProtoBuf.ProtoMember(6, Name=@"dragon_levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringIntPair> dragon_levels
		{
			get { return _dragon_levels; }
		}
	
		private readonly List<StringIntPair> _buildings = new List<StringIntPair>();
		[global::ProtoBuf.ProtoMember(7, Name=@"buildings", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringIntPair> buildings
		{
			get { return _buildings; }
		}
	
		private readonly List<StringIntPair> _research = new List<StringIntPair>();
		[global::ProtoBuf.ProtoMember(8, Name=@"research", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringIntPair> research
		{
			get { return _research; }
		}
	
		private int _population;
		/// <summary>
		/// Declared after tag 8 but numbered 4; protobuf-net orders members by tag number, so
		/// population is written between ruby (3) and resources (5) whatever the declaration order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"population", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)0)]
		public int population
		{
			get { return _population; }
			set { _population = value; }
		}

		/// <summary>
		/// Tag 9 is the highest in this class; adding a new member needs a number not already used
		/// above.
		/// </summary>
		private readonly List<StringIntPair> _items = new List<StringIntPair>();
		[global::ProtoBuf.ProtoMember(9, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringIntPair> items
		{
			get { return _items; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Groups QuestVO records under a required type string; the list under tag 2 keeps its wire
	/// order.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"QuestsVO")]
	public class QuestsVO : global::ProtoBuf.IExtensible
	{
		private string _type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string type
		{
			get { return _type; }
			set { _type = value; }
		}
	
		private readonly List<QuestVO> _list = new List<QuestVO>();
		[global::ProtoBuf.ProtoMember(2, Name=@"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<QuestVO> list
		{
			get { return _list; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Quest record: five required fields lead, so name, recommended, category, image and avatar
	/// are always written, even as false or null-free empty values.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"QuestVO")]
	public class QuestVO : global::ProtoBuf.IExtensible
	{
		private string _name;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		private bool _recommended;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"recommended", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool recommended
		{
			get { return _recommended; }
			set { _recommended = value; }
		}
		private string _category;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"category", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string category
		{
			get { return _category; }
			set { _category = value; }
		}
		private string _image;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"image", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string image
		{
			get { return _image; }
			set { _image = value; }
		}
		private string _avatar;
		[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"avatar", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string avatar
		{
			get { return _avatar; }
			set { _avatar = value; }
		}
	
		/// <summary>
		/// Repeated strings for prereqs and reward_items are written element by element, and
		/// merging a second payload appends to both lists.
		/// </summary>
		private readonly List<string> _prereqs = new List<string>();
		[global::ProtoBuf.ProtoMember(6, Name=@"prereqs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<string> prereqs
		{
			get { return _prereqs; }
		}
	
		private readonly List<string> _reward_items = new List<string>();
		[global::ProtoBuf.ProtoMember(7, Name=@"reward_items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<string> reward_items
		{
			get { return _reward_items; }
		}
	
		private readonly List<StringIntPair> _reward = new List<StringIntPair>();
		[global::ProtoBuf.ProtoMember(8, Name=@"reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringIntPair> reward
		{
			get { return _reward; }
		}
	
		private int _task_amount;
		/// <summary>
		/// The only optional scalar in this class; a task_amount of 0 is omitted and decodes back
		/// as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"task_amount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)0)]
		public int task_amount
		{
			get { return _task_amount; }
			set { _task_amount = value; }
		}
		private string _reward_armor;
		/// <summary>
		/// Required again after the optional task_amount; tag 10 is written on every serialization
		/// regardless of its position among optional members.
		/// </summary>
		[global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"reward_armor", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string reward_armor
		{
			get { return _reward_armor; }
			set { _reward_armor = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Wraps a required type string around a repeated list of RecommendedTroopVO messages under tag
	/// 2.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RecommendedTroopsVO")]
	public class RecommendedTroopsVO : global::ProtoBuf.IExtensible
	{
		private string _type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string type
		{
			get { return _type; }
			set { _type = value; }
		}
	
		private readonly List<RecommendedTroopVO> _recommended_troops = new List<RecommendedTroopVO>();
		[global::ProtoBuf.ProtoMember(2, Name=@"recommended_troops", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<RecommendedTroopVO> recommended_troops
		{
			get { return _recommended_troops; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Holds only a repeated StringValuePair list, so an instance with an empty list serializes to
	/// zero bytes and still decodes as a valid, empty message.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RecommendedTroopVO")]
	public class RecommendedTroopVO : global::ProtoBuf.IExtensible
	{
		private readonly List<StringValuePair> _recommended_troop = new List<StringValuePair>();
		[global::ProtoBuf.ProtoMember(1, Name=@"recommended_troop", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<StringValuePair> recommended_troop
		{
			get { return _recommended_troop; }
		}
		/// <summary>
		/// Same lazy extension storage as the other classes; unknown tags read here are kept and
		/// written back if the object is serialized again.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
