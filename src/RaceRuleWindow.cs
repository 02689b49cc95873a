/*
 * Shows the race rules sub-panel; its close button hides the panel and hands control back to
 * RaceMainWindow.
 */
using UnityEngine;

public class RaceRuleWindow
{
    private GameObject parent;
    private GameObject m_close_btn;

    public void InitPanel(GameObject parent)
    {
        this.parent = parent;
        this.parent.SetActive(true);
        m_close_btn = Utility.FindNode(parent, "btn_close");

        // Each InitPanel call assigns onClick with "=", replacing the previous handler rather than
        // adding another.
        UIEventListener.Get(m_close_btn).onClick = (value) =>
        {
            parent.SetActive(false);
            SingletonWindow<RaceMainWindow>.Get().CloseChildCallBack();
            Close();
        };
    }
    public void Close()
    {

    }
}
