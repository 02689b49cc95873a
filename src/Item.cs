/*
 * Represents one inventory entry: an id, the data_ItemBase table row that SetBase loads, the
 * quality, tips text, icon and model copied from that row, and per-instance state such as count,
 * new flag, way type, awake flag and equipment index. Attributes are kept in a dictionary of
 * AttributsArrClass structs, so SetAttribute and ResetAttribute read a copy, change it and store
 * it back. MainPackage builds these from item ids and keeps them in its list.
 */
using System.Collections.Generic;
using static Global;

public class Item{    
     public enum GetWayType
    {       
        None=0,
        GuideWay,//新手指引
        StoryWay,//戟灵计划1-1
        ChallengeWay,//挑战模式
        ArenaWay, //竞技
        RaceWay, //大奖赛
    }

    public enum MainType
    {
        Prop = 1,
        Equip = 2,
    }

    public enum SubType
    {
        HunShi = 0, 
        ArenaGold = 1,
        Box = 2,
        Normal = 3,
        EquipEnhance = 4,
        EquipQuality = 5,
        EquipAwaken = 6,
        CompetitionScore = 7,
        Soldier = 8,
        GiftBag = 9,
        AutoGiftBag = 10,
        StoryGold = 11,
    }

    /// <summary>
    /// This is a value type, so a copy read from mBaseAttributs must be written back after it is
    /// changed; SetAttribute and ResetAttribute both do this.
    /// </summary>
    public struct AttributsArrClass
    {
        private int _value;
        private bool _isBase;
        public AttributsArrClass(int value, bool isBase)
        {
            _value = value;
            _isBase = isBase;
        }
        public int AttriValue
        {
            set { _value = value; }
            get { return _value; }
        }
        public bool IsBase
        {
            set { _isBase = value; }
            get { return _isBase; }
        }
    }
    
    /// <summary>
    /// Attribute entries keyed by attribute type, exposed through GetBaseAttribute, which
    /// subclasses may override.
    /// </summary>
    protected Dictionary<GameDef.EAttrType, AttributsArrClass> mBaseAttributs = new Dictionary<GameDef.EAttrType, AttributsArrClass>();
    
    private uint m_id;                 //  id
    private int m_quality;
    private string m_item_tips;        //  itemTip
    private string m_icon;            //  icon
    private bool m_new;                 //是否new
    protected data_ItemBase m_item_base;  
    private string m_interface_model;  //  interface_model
    /// <summary>
    /// Defaults to 1, so an item built without an explicit count stands for a single unit.
    /// </summary>
    protected int m_count = 1;			// count
    private GetWayType m_way_type;
    private uint m_use_role_id = 0;
    private bool m_flg=true;
    private bool m_is_wake = false;
    /// <summary>
    /// Starts empty rather than null because RemoveItems and GetEquip call EquipIndex.Equals on
    /// stored items.
    /// </summary>
    private string m_index = string.Empty;
    /// <summary>
    /// Leaves the table and the display fields unset.
    /// </summary>
    public Item()
    {
		
    }

    public Item(uint itemID)
    {
        SetBase(itemID);
    }

    public bool IsWake
    {
        get { return m_is_wake; }
        set { m_is_wake = value; }
    }
    
    /// <summary>
    /// ID
    /// </summary>
    public uint ID
    {
        set { m_id = value; } 
        get { return m_id; }
    }

    public int quality
    {
        set { m_quality = value; }
        get { return m_quality; }
    }

    public string EquipIndex
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public string itemTips
    {
        get { return m_item_tips; }
    }

    public GetWayType WayType
    {
        get { return m_way_type; }
        set { m_way_type = value; }
    }

    public uint UseRoleID
    {
        get { return m_use_role_id; }
        set { m_use_role_id = value; }
    }

    public string Icon
    {
        get { return m_icon; }
    }

    public int Count
    {
        set { m_count = value; }
        get { return m_count; }
    }

    public string InterfaceModel
    {
        get { return m_interface_model; }
    }

    public data_ItemBase table
    {
        get { return m_item_base; }
    }

    /// <summary>
    /// The id is set first, so an unknown id still sets ID while table stays null and quality,
    /// tips, icon and interface model keep their previous values; AddItem checks table for null to
    /// detect this.
    /// </summary>
    protected void SetBase(uint itemId)
    {
        m_id = itemId;
        m_item_base = data_ItemBaseManager.instance.Find(itemId);
        if (m_item_base == null)
        {
            return;
        }

        m_quality = m_item_base.quality;
        m_item_tips = Utility.GetWordString(m_item_base.itemTipsIndex);
        m_icon = m_item_base.icon;
        m_interface_model = m_item_base.interfaceModel;
    }

    virtual public Dictionary<GameDef.EAttrType, AttributsArrClass> GetBaseAttribute
    {
        get { return mBaseAttributs; }
    }

    /// <summary>
    /// Maps quality 0 to 4 to sprite names; any other quality returns an empty string.
    /// </summary>
    public string GetQualityStr()
    {
        string strSpr = string.Empty;
        switch (m_quality)
        {
            case 0:
                strSpr = "spr_quality_white";
                break;
            case 1:
                strSpr = "spr_quality_green";
                break;
            case 2:
                strSpr = "spr_quality_blue";
                break;
            case 3:
                strSpr = "spr_quality_zi";
                break;
            case 4:
                strSpr = "spr_quality_orange";
                break;
        }
        return strSpr;
    }
    /// <summary>
    /// For an existing type only the value changes and the original isBase flag is kept; isBase is
    /// used only when the entry is first created.
    /// </summary>
    virtual public void SetAttribute(GameDef.EAttrType type,int value,bool isBase)
    {
        if (mBaseAttributs.ContainsKey(type))
        {
            AttributsArrClass attr =  mBaseAttributs[type];
            attr.AttriValue = value;
            mBaseAttributs[type] = attr;
        }
        else 
        {
            AttributsArrClass attr = new AttributsArrClass(value,isBase);       
            mBaseAttributs.Add(type, attr);
        }
    }

    /// <summary>
    /// Adds value to the stored amount rather than replacing it; the type must already be present,
    /// since the dictionary indexer throws KeyNotFoundException for a missing key.
    /// </summary>
    virtual public void ResetAttribute(GameDef.EAttrType type, int value)
    {
        AttributsArrClass attr = mBaseAttributs[type];
        attr.AttriValue += value;
        mBaseAttributs[type] = attr;
    }

    
    public bool Flg
    {
        set { m_flg = value; }
        get { return m_flg; }
    }

    public bool IsNew
    {
        set { m_new = value; }
        get { return m_new; }
    }
}
