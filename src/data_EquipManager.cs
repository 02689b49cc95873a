/// <summary>
/// Holds the one shared manager for data_Equip records, built on Table.Manager&lt;data_Equip&gt;.
/// Load first runs Register and then hands the path, the file name from source and a fixed numeric
/// constant to the base Load. Register calls Table.NewHelper.Clear and then registers thirteen
/// factory handles: one for data_Equip and one each for twelve of its nested types. The New...
/// methods are those factories, and each only constructs an empty object. Find casts whatever
/// FindInternal returns for a uint key back to data_Equip.
/// </summary>
public sealed class data_EquipManager : Table.Manager<data_Equip>
{
	
	/// <summary>
	/// Created once when the type is initialized; the private constructor prevents any other
	/// instance, so every caller of instance shares this object.
	/// </summary>
	private static readonly data_EquipManager ms_instance = new data_EquipManager();

	private data_EquipManager()
	{
	}

	public static data_EquipManager instance
	{
		get { return ms_instance; }
	}
	
	public string source
	{
		// Fixed file name passed to the base Load as its second argument, separate from the path
		// argument.
		get { return "data_equip.tbl"; }
	}
	
	public bool Load(string path)
	{
		// Register runs on every Load, not once. It starts with Table.NewHelper.Clear, as the
		// other managers' Register methods do, so this table's handles are added again each time
		// it loads.
		Register();
		// The constant is passed through unchanged and its meaning is left to the base Load; the
		// base Load's bool is returned as is.
		return Load(path, source, 4061437418u);
	}
	
	/// <summary>
	/// The explicit cast passes a null result through as null, but throws InvalidCastException if
	/// FindInternal returns an object of another type.
	/// </summary>
	public data_Equip Find(uint key)
	{
		return (data_Equip)FindInternal(key);
	}
	
	/// <summary>
	/// Each New... method matches the Table.NewHelper.Handle delegate and returns a fresh, empty
	/// instance typed as object.
	/// </summary>
	public static object Newdata_Equip()
	{
		return new data_Equip();
	}
	
	public static object Newdata_EquipInitQualityData()
	{
		return new data_Equip.InitQualityData();
	}
	
	public static object Newdata_EquipInitQualityList()
	{
		return new data_Equip.InitQualityList();
	}
	
	public static object Newdata_EquipBaseProData()
	{
		return new data_Equip.BaseProData();
	}
	
	public static object Newdata_EquipBaseProList()
	{
		return new data_Equip.BaseProList();
	}
	
	public static object Newdata_EquipRandomProData()
	{
		return new data_Equip.RandomProData();
	}
	
	public static object Newdata_EquipRandomProList()
	{
		return new data_Equip.RandomProList();
	}
	
	public static object Newdata_EquipDecomposeList()
	{
		return new data_Equip.DecomposeList();
	}
	
	public static object Newdata_EquipAwakenCostData()
	{
		return new data_Equip.AwakenCostData();
	}
	
	public static object Newdata_EquipAwakenCostList()
	{
		return new data_Equip.AwakenCostList();
	}
	
	public static object Newdata_EquipBuffListBuffIDSubList()
	{
		return new data_Equip.BuffListBuffIDSubList();
	}
	
	public static object Newdata_EquipBuffListData()
	{
		return new data_Equip.BuffListData();
	}
	
	public static object Newdata_EquipBuffListList()
	{
		return new data_Equip.BuffListList();
	}
	
	/// <summary>
	/// Maps data_Equip and each nested type to its factory, for thirteen entries in all.
	/// </summary>
	private static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_Equip), new Table.NewHelper.Handle(Newdata_Equip));
		Table.NewHelper.Register(typeof(data_Equip.InitQualityData), new Table.NewHelper.Handle(Newdata_EquipInitQualityData));
		Table.NewHelper.Register(typeof(data_Equip.InitQualityList), new Table.NewHelper.Handle(Newdata_EquipInitQualityList));
		Table.NewHelper.Register(typeof(data_Equip.BaseProData), new Table.NewHelper.Handle(Newdata_EquipBaseProData));
		Table.NewHelper.Register(typeof(data_Equip.BaseProList), new Table.NewHelper.Handle(Newdata_EquipBaseProList));
		Table.NewHelper.Register(typeof(data_Equip.RandomProData), new Table.NewHelper.Handle(Newdata_EquipRandomProData));
		Table.NewHelper.Register(typeof(data_Equip.RandomProList), new Table.NewHelper.Handle(Newdata_EquipRandomProList));
		Table.NewHelper.Register(typeof(data_Equip.DecomposeList), new Table.NewHelper.Handle(Newdata_EquipDecomposeList));
		Table.NewHelper.Register(typeof(data_Equip.AwakenCostData), new Table.NewHelper.Handle(Newdata_EquipAwakenCostData));
		Table.NewHelper.Register(typeof(data_Equip.AwakenCostList), new Table.NewHelper.Handle(Newdata_EquipAwakenCostList));
		Table.NewHelper.Register(typeof(data_Equip.BuffListBuffIDSubList), new Table.NewHelper.Handle(Newdata_EquipBuffListBuffIDSubList));
		Table.NewHelper.Register(typeof(data_Equip.BuffListData), new Table.NewHelper.Handle(Newdata_EquipBuffListData));
		Table.NewHelper.Register(typeof(data_Equip.BuffListList), new Table.NewHelper.Handle(Newdata_EquipBuffListList));
	}
	
}
