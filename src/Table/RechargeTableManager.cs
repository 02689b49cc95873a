/*
 * Provides the single loader and lookup object for data_Recharge table records. Load first
 * registers a factory with NewHelper for the record type and for each of its three nested data
 * types. It then hands the path, the table file name and a version number to the inherited Load,
 * and Find looks a record up by a 16-bit key.
 */
using System;

namespace Table
{
public sealed class data_RechargeManager : Manager<data_Recharge>
{
	private data_RechargeManager() { }
	public static data_RechargeManager instance { get { return ms_instance; } }
	public string source { get { return "data_recharge.tbl"; } }
	public bool Load(string path)
	{
		Register();
		// The version is given here as a literal, not read from a Version constant on
		// data_Recharge.
		return Load(path, source, 4066635323u);
	}
	
	public data_Recharge Find(UInt16 key) { return FindInternal(key); }
	
	static public object Newdata_Recharge() {return new data_Recharge();}
	static public object Newdata_RechargeGameCurrencyData() {return new data_Recharge.GameCurrencyData();}
	static public object Newdata_RechargeConditionData() {return new data_Recharge.ConditionData();}
	static public object Newdata_RechargeMoneyIconData() {return new data_Recharge.MoneyIconData();}
	static void Register()
	{
		NewHelper.Clear();
		NewHelper.Register(typeof(data_Recharge), new NewHelper.Handle(Newdata_Recharge));
		NewHelper.Register(typeof(data_Recharge.GameCurrencyData), new NewHelper.Handle(Newdata_RechargeGameCurrencyData));
		NewHelper.Register(typeof(data_Recharge.ConditionData), new NewHelper.Handle(Newdata_RechargeConditionData));
		NewHelper.Register(typeof(data_Recharge.MoneyIconData), new NewHelper.Handle(Newdata_RechargeMoneyIconData));
	}
	
	static private readonly data_RechargeManager ms_instance = new data_RechargeManager();
}
}
