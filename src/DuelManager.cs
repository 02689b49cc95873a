/*
 * Groups the entries of data_DuelManager.instance.List into lists keyed by each entry's group ID
 * and exposes that map with selection properties it only stores.
 */
using System.Collections.Generic;

public class DuelManager : Singleton<DuelManager>
{
    //該当者を入れるリスト  
    private Dictionary<uint,List<data_Duel>> m_duel_list = new Dictionary<uint, List<data_Duel>>();

    public DuelManager()
    {
        
    }

    //リストの取得
    public void SortOut()
    {
        //リストの一時保存
        List<data_Duel> List = data_DuelManager.instance.List;

        //決闘リストからグループIDが一致するものを取得
        for (int i = 0; i < List.Count; i++)
        {
            // A failed TryGetValue leaves temp null, so the first group-3 entry starts the key-3
            // list and later group-3 entries join it.
            List<data_Duel> temp;
            //グループIDの取得
            if(m_duel_list.TryGetValue(List[i].group, out temp))
            {
                temp.Add(List[i]);
            }
            else
            {
                if (temp == null) temp = new List<data_Duel>();

                temp.Add(List[i]);
                //未登録のグループIDは新しいリストとして追加する
                m_duel_list.Add(List[i].group, temp);
            }
        }
    }

    //ゲッター
    public Dictionary<uint,List<data_Duel>> DuelList
    {
        // Hands out the live dictionary, so callers' changes show here.
        get { return m_duel_list; }
    }

    //プロパティ
    public int SelectedDifficulID{ get; set;}

    public int SelectedGroupID { get; set;}

    public bool FromFlg { get; set;} 

    public int SelectPage { get; set;}
}
