/*
 * Building instance in a city slot, with copy support.
 */
using privetor;

	public class BuildingVO
	{
 		public string type;
		public int level;
		public string location;
		public int slot;
		public int city_id;
        
        public bool jumpTab;

		public BuildingVO()
		{}

		public BuildingVO(BuildingVO source)
		{
			Seed(source);
		}


		/// <summary>
		/// Copies every field except jumpTab, which keeps its own value.
		/// </summary>
		public void Seed(BuildingVO vo)
		{
			type = vo.type;
			level = vo.level;
			location = vo.location;
			slot = vo.slot;
			city_id = vo.city_id;
		}
	}
