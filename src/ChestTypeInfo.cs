/*
 * Chest type and equipment list, filled from a server chest query.
 */
using System.Collections.Generic;

public class ChestTypeInfo
{
	public string chest_type;
	public List<DragonArmor> chest_equipments;
}
