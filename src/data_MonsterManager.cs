/// <summary>
/// A single shared instance loads the monster table named by source and finds data_Monster rows by
/// uint ID. Load calls Register first, which clears Table.NewHelper and registers two factories:
/// one for data_Monster and one for its nested EquipModelData. It then calls the base Load with the
/// table's version number, written here as a literal that must match data_Monster.Version.
/// </summary>
public sealed class data_MonsterManager : Table.Manager<data_Monster>
{
	private data_MonsterManager()
	{
	}

	static private readonly data_MonsterManager ms_instance = new data_MonsterManager();

	static public data_MonsterManager instance
	{
		get
		{
			return ms_instance;
		}
	}

	public string source
	{
		get
		{
			return "data_monster.tbl";
		}
	}

	public bool Load(string path)
	{
		Register();
		return Load(path, source, 215582107u);
	}

	public data_Monster Find(uint key)
	{
		return FindInternal(key);
	}

	static Table.NewHelper.Handle ms_MonsterHandle;

	public static object Newdata_Monster()
	{
		return new data_Monster();
	}

	static Table.NewHelper.Handle ms_EquipModelDataHandle;

	public static object Newdata_MonsterEquipModelData()
	{
		return new data_Monster.EquipModelData();
	}

	static void Register()
	{
		Table.NewHelper.Clear();
		Table.NewHelper.Register(typeof(data_Monster), Newdata_Monster);
		Table.NewHelper.Register(typeof(data_Monster.EquipModelData), Newdata_MonsterEquipModelData);
	}
}
