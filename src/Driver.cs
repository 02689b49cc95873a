/*
 * Boot component that shows localized loading text, configures ClientSetup and then enters the
 * main scene. Off Android it loads main at once. On Android it looks up the expansion file path:
 * if the main OBB is missing it shows a tips panel, otherwise it mounts the OBB through the
 * current activity and then loads main. The panel's Confirm and Cancel buttons start the OBB
 * download or quit, and a debug button loads main directly. CheckObbValid checks an OBB file's
 * length header and trailing tag.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class Driver : MonoBehaviour
{
    public GameObject tipsPanel;
    public UILabel txtLoading;
    public UILabel txtTipsTittle;
    public UILabel txtTipsContent;
    public UILabel txtTipsConfirm;
    public UILabel txtTipsCancel;
    public UILabel txtMainPath;
    public GameObject btnEnter;

    /// <summary>
    /// When true, testLanguage replaces UserSettings.LanguageType for the boot screen text.
    /// </summary>
    public bool useTestLanguage = false;

    private string expPath;
    /// <summary>
    /// Set in InitObbPlugin; jo is the activity object that MountOBB calls into.
    /// </summary>
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    /// <summary>
    /// Shows the OBB path label and the enter button, which are hidden otherwise.
    /// </summary>
    public bool showDebug = false;

    /// <summary>
    /// Filled by SetLanguage; SetUILanguage indexes it directly, so a language with no entry here
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<GameDef.ELanguage, LanguageText> languageTexts = new Dictionary<GameDef.ELanguage, LanguageText>();
    public CustomTarget editorPlatform = CustomTarget.Release;

    public GameDef.ELanguage testLanguage = GameDef.ELanguage.ChineseSimplified;

    private void Awake()
    {
        txtMainPath.gameObject.SetActive(showDebug);
        btnEnter.gameObject.SetActive(showDebug);

        tipsPanel.SetActive(false);
        // SetLanguage must run before SetUILanguage, which reads the entries it adds.
        SetLanguage();
        SetUILanguage();
        // editorPlatform is assigned before ClientSetup.Get so the inspector value is already set
        // when Get runs.
        ClientSetup.editorPlatform = editorPlatform;
        ClientSetup.Get();

        // On Android the main scene is loaded only by MountOBB, after the OBB has been found and
        // mounted.
        if (Application.platform == RuntimePlatform.Android)
        {
            InitObbPlugin();
        }
        else
        {
            SceneManager.LoadScene("main");
        }
    }

    private void InitObbPlugin()
    {
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (jc != null)
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // When not running on Android or when no expansion path is returned, the method returns
        // without loading main.
        if (!GooglePlayDownloader.RunningOnAndroid())
            return;

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            return;
        }

        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        //main pkg not exists
        if (mainPath == null)
        {
            // The tips panel's buttons lead to OnClickConfirm, which fetches the OBB, or
            // OnClickCancel, which quits.
            tipsPanel.SetActive(true);
            txtMainPath.text = "Main : No OBB ------ Path : " + GooglePlayDownloader.GetRealMainOBBPath(expPath);

            return;
        }
        else
        {
            txtMainPath.text = "Main : Obb File Exit ---- Path : " + mainPath;
            StartCoroutine(MountOBB(mainPath));
        }
    }

    /// <summary>
    /// Calls UnityMountObb twice, 1.5 seconds apart, and loads main right after the second call;
    /// the bool results are not checked.
    /// </summary>
    IEnumerator MountOBB(string mainPath)
    {
        jo.Call<bool>("UnityMountObb", mainPath);
        yield return new WaitForSeconds(1.5f);
        jo.Call<bool>("UnityMountObb", mainPath);
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Returns true only when the file is at least 8 bytes long, its first 4 bytes read as a
    /// big-endian length equal the file size, and its last 4 bytes equal EndTag; each failure is
    /// logged and returns false.
    /// </summary>
    bool CheckObbValid(string RawObbPath)
    {
        FileInfo filePath = new FileInfo(RawObbPath);

        long fileTotalLen = filePath.Length;
        // Fewer than 8 bytes cannot hold both the 4-byte length header and the 4-byte end tag.
        if (fileTotalLen < 8)
        {
            Debug.Log("Error: Obb File Size is Too Small : " + RawObbPath);

            return false;
        }

        using (BinaryReader reader = new BinaryReader(File.Open(RawObbPath, FileMode.Open)))
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            byte[] lenthBytes = reader.ReadBytes(4);
            // Reversing on little-endian hosts makes BitConverter read the header as big-endian:
            // bytes 00 00 01 00 become 00 01 00 00, which reads as 256.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(lenthBytes);
            }

            uint LenthInTag = BitConverter.ToUInt32(lenthBytes, 0);

            long FileInHeaderLen = Convert.ToInt64(LenthInTag);
            if (fileTotalLen != FileInHeaderLen)
            {
                string tagStr = "Error: Obb File Total Length doesn't Match, FileSize: " + fileTotalLen + "HeaderSize: " + FileInHeaderLen;
                Debug.Log(tagStr);
                return false;
            }

            // Moves to 4 bytes before the end so the read returns exactly the file's trailing tag.
            reader.BaseStream.Seek(-4, SeekOrigin.End);
            byte[] fileEndTag = reader.ReadBytes(4);
            for (int i = 0; i != 4; ++i)
            {
                if (EndTag[i] != fileEndTag[i])
                {
                    Debug.Log("Error: Obb File EndTag doesn't Match,File End Tag is:");
                    for (int j = 0; j != 4; ++j)
                    {
                        Debug.Log(string.Format("Pos:{0},Value: {1}", j, fileEndTag[j]));
                    }
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Compared byte by byte with the last four bytes of the file in CheckObbValid.
    /// </summary>
    byte[] EndTag = new byte[] { 0x55, 0xAA, 0xAA, 0x55 };

    public void OnClickConfirm()
    {
        GooglePlayDownloader.FetchOBB();
    }

    public void OnClickCancel()
    {
        Application.Quit();
    }

    public void OnClickEnterGame()
    {
        SceneManager.LoadScene("main");
    }

    private void SetUILanguage()
    {
        // The user's language is looked up first, so its entry must exist even when
        // useTestLanguage replaces it.
        LanguageText languageText = languageTexts[UserSettings.LanguageType];
        if (useTestLanguage)
        {
            languageText = languageTexts[testLanguage];
        }
        txtLoading.text = languageText.loading;
        txtTipsTittle.text = languageText.tipsTitle;
        txtTipsContent.text = languageText.tipsContent;
        txtTipsConfirm.text = languageText.tipsConfirm;
        txtTipsCancel.text = languageText.tipsCancel;
    }

    private void SetLanguage()
    {
        // Each entry passes its five strings in constructor order: loading, tips title, tips
        // content, confirm, cancel.
        languageTexts[GameDef.ELanguage.ChineseSimplified] = new LanguageText("正在检查资源....", "提示", "没有Obb文件，请下载或者重新安装（确保手机容量足够）", "确认", "取消");
        languageTexts[GameDef.ELanguage.ChineseTraditional] = new LanguageText("正在檢查資源....", "提示", "没有obb 文件, 請下載或者重新安裝 (確保手機有足夠容量)", "確認", "取消");
        languageTexts[GameDef.ELanguage.English] = new LanguageText("Checking resources....", "Tips", "No Obb files, please download or reinstall (make sure your phone has enough capacity)", "Confirm", "Cancel");
        languageTexts[GameDef.ELanguage.Japanese] = new LanguageText("リソースのチェック....", "ヒント", "Obb ファイルがない、ダウンロードまたは再インストールしてください (お使いの携帯電話は十分な容量を持っていることを確認してください)", "確認", "キャンセル");
        languageTexts[GameDef.ELanguage.Russian] = new LanguageText("Проверка ресурсов....", "Советы", "Нет файлов кэш, пожалуйста, скачайте или переустановите (убедитесь, что ваш телефон имеет достаточную емкость)", "Подтвердить", "Отмена");
        languageTexts[GameDef.ELanguage.Vietnamese] = new LanguageText("Kiểm tra tài nguyên....", "Mẹo", "Không có tệp Obb, vui lòng tải xuống hoặc cài đặt lại (đảm bảo điện thoại của bạn có đủ dung lượng)", "Xác nhận", "Hủy bỏ");
        languageTexts[GameDef.ELanguage.Hindi] = new LanguageText("संसाधनों की जांच....", "युक्तियाँ", "गNo Obb फ़ाइलें, कृपया डाउनलोड या पुनर्स्थापित करें (सुनिश्चित करें कि आपके फोन की पर्याप्त क्षमता है)", "पुष्टि", "रद्द करना");
        languageTexts[GameDef.ELanguage.Indonesian] = new LanguageText("सMemeriksa sumber daya....", "Tips", "Tidak ada file Obb, silahkan download atau instal ulang (Pastikan ponsel Anda memiliki kapasitas yang cukup)", "Mengkonfirmasi", "Membatalkan");
        languageTexts[GameDef.ELanguage.Thai] = new LanguageText("सกำลังตรวจสอบทรัพยากร ...", "เคล็ด ลับ", "ไม่มีไฟล์ Obb โปรดดาวน์โหลดหรือติดตั้ง (ตรวจสอบให้แน่ใจว่าโทรศัพท์ของคุณมีความจุเพียงพอ)", "ยืนยัน", "ยกเลิก");
        languageTexts[GameDef.ELanguage.Melayu] = new LanguageText("सMenyemak sumber....", "Tips", "Tiada fail Obb, sila muat turun atau pasang semula (Pastikan telefon anda mempunyai kapasiti mencukupi)", "Mengesahkan", "Batal");
    }
}

/// <summary>
/// Holds the five boot screen strings for one language, copied onto the labels by SetUILanguage.
/// </summary>
public class LanguageText
{
    public string loading;
    public string tipsTitle;
    public string tipsContent;
    public string tipsConfirm;
    public string tipsCancel;

    public LanguageText(string loading, string tipsTitle, string tipsContent, string tipsConfirm, string tipsCancel)
    {
        this.loading = loading;
        this.tipsTitle = tipsTitle;
        this.tipsContent = tipsContent;
        this.tipsConfirm = tipsConfirm;
        this.tipsCancel = tipsCancel;
    }
}
