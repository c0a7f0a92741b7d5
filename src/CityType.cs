/// <summary>
/// The two views of a city: inside the walls ("city") and the fields outside ("field"). The name
/// is the location that buildings carry and the prefix of their art.
/// </summary>
public class CityType
{
	public static readonly CityType city = new CityType("city");
	public static readonly CityType field = new CityType("field");
	public static readonly CityType City = city;
	public static readonly CityType Field = field;

	private readonly string name;

	private CityType(string name)
	{
		this.name = name;
	}

	public override string ToString()
	{
		return name;
	}
}
