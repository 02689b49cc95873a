/// <summary>
/// Holds the one shared manager for data_EquipQuality records. Load calls Register, which clears
/// Table.NewHelper and registers factories for the record and its two nested types. It then calls
/// the base Load with the file name from source and a literal equal to data_EquipQuality.Version.
/// Find takes a byte key to match the record's Key.
/// </summary>
public sealed class data_EquipQualityManager : Table.Manager<data_EquipQuality>
{
	
	private static readonly data_EquipQualityManager ms_instance = new data_EquipQualityManager();

	private data_EquipQualityManager()
	{
	}

	public static data_EquipQualityManager instance
	{
		get { return ms_instance; }
	}
	
	public string source
	{
		get { return "data_equipquality.tbl"; }
	}
	
	public bool Load(string path)
	{
		Register();
		return Load(path, source, 3623839653u);
	}
	
	/// <summary>
	/// The parameter is a byte because data_EquipQuality.Key returns the byte quality, so keys
	/// above 255 cannot be passed.
	/// </summary>
	public data_EquipQuality Find(byte key)
	{
		return (data_EquipQuality)FindInternal(key);
	}
	
	public static object Newdata_EquipQuality()
	{
		return new data_EquipQuality();
	}
	
	public static object Newdata_EquipQualityCostItemData()
	{
		return new data_EquipQuality.CostItemData();
	}
	
	public static object Newdata_EquipQualityCostItemList()
	{
		return new data_EquipQuality.CostItemList();
	}
	
	private static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_EquipQuality), new Table.NewHelper.Handle(Newdata_EquipQuality));
		Table.NewHelper.Register(typeof(data_EquipQuality.CostItemData), new Table.NewHelper.Handle(Newdata_EquipQualityCostItemData));
		Table.NewHelper.Register(typeof(data_EquipQuality.CostItemList), new Table.NewHelper.Handle(Newdata_EquipQualityCostItemList));
	}
	
}
