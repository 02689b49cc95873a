/// <summary>
/// Holds the one shared manager for data_EquipEnhance records and follows the same pattern as the
/// other managers. Load calls Register, which clears Table.NewHelper and registers factories for
/// the record, CostItemData and CostItemList. It then calls the base Load with the file name from
/// source and a literal equal to data_EquipEnhance.Version. Find casts FindInternal's result for a
/// uint key.
/// </summary>
public sealed class data_EquipEnhanceManager : Table.Manager<data_EquipEnhance>
{
	
	private static readonly data_EquipEnhanceManager ms_instance = new data_EquipEnhanceManager();

	private data_EquipEnhanceManager()
	{
	}

	public static data_EquipEnhanceManager instance
	{
		get { return ms_instance; }
	}
	
	public string source
	{
		get { return "data_equipenhance.tbl"; }
	}
	
	public bool Load(string path)
	{
		Register();
		// This literal repeats data_EquipEnhance.Version instead of referring to it, so changing
		// one leaves the two values different.
		return Load(path, source, 3541268482u);
	}
	
	public data_EquipEnhance Find(uint key)
	{
		return (data_EquipEnhance)FindInternal(key);
	}
	
	public static object Newdata_EquipEnhance()
	{
		return new data_EquipEnhance();
	}
	
	public static object Newdata_EquipEnhanceCostItemData()
	{
		return new data_EquipEnhance.CostItemData();
	}
	
	public static object Newdata_EquipEnhanceCostItemList()
	{
		return new data_EquipEnhance.CostItemList();
	}
	
	private static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_EquipEnhance), new Table.NewHelper.Handle(Newdata_EquipEnhance));
		Table.NewHelper.Register(typeof(data_EquipEnhance.CostItemData), new Table.NewHelper.Handle(Newdata_EquipEnhanceCostItemData));
		Table.NewHelper.Register(typeof(data_EquipEnhance.CostItemList), new Table.NewHelper.Handle(Newdata_EquipEnhanceCostItemList));
	}
	
}
