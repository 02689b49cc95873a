using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GD.ResouceSystem;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

/// <summary>
/// The game's helpers: scene graph, UI, text, time, geometry and saving. Some are also extension
/// methods.
/// </summary>
public static class Utility
{
    /// <summary>A callback without arguments.</summary>
    public delegate void VoidDelegate();

    /// <summary>How UILabelCompare compares its two numbers.</summary>
    public enum ECompareType
    {
        Greater,
        Equal,
        Less,
        Greater_And_Equal,
        Less_And_Equal,
    }

    /// <summary>Parts shown by FormatTime.</summary>
    public enum FormatTimeFlags
    {
        /// <summary>Hours, minutes and seconds.</summary>
        All,
    }

    /// <summary>The empty string.</summary>
    public static readonly string stringEmpty = string.Empty;

    /// <summary>protobuf-net model used to copy messages (DeepClone).</summary>
    public static readonly TypeModel ProtobufSerializer = RuntimeTypeModel.Default;

    /// <summary>A time scale asked for while the game was paused; 0 when none is pending.</summary>
    public static float NextTimeScale;

    private static List<data_TextString> s_keyRows;
    private static int s_keyCount;
    private static Dictionary<string, data_TextString> s_keyMap;
    private static long s_lastStamp;

    // ---- Text ----

    /// <summary>The text with this id in the current language, formatted with args if any.</summary>
    public static string GetWordString(uint id, params object[] args)
    {
        data_TextString row = data_TextStringManager.instance.Find(id);
        return row == null ? string.Empty : _Format(_LanguageText(row), args);
    }

    /// <summary>The text with this id in the current language, formatted with args if any.</summary>
    public static string GetWordString(int id, params object[] args)
    {
        return GetWordString((uint)id, args);
    }

    /// <summary>The text whose Chinese key is key, in the current language; an unknown key comes back unchanged.</summary>
    public static string GetWordString(string key)
    {
        List<data_TextString> rows = data_TextStringManager.instance.List;
        if (s_keyMap == null || s_keyRows != rows || s_keyCount != rows.Count)
        {
            s_keyMap = new Dictionary<string, data_TextString>();
            foreach (data_TextString r in rows)
            {
                if (!string.IsNullOrEmpty(r.chineseKey) && !s_keyMap.ContainsKey(r.chineseKey))
                {
                    s_keyMap.Add(r.chineseKey, r);
                }
            }
            s_keyRows = rows;
            s_keyCount = rows.Count;
        }
        data_TextString row;
        return key != null && s_keyMap.TryGetValue(key, out row) ? _LanguageText(row) : key;
    }

    /// <summary>The display name of an attribute.</summary>
    public static string GetAttributeStr(GameDef.EAttrType type)
    {
        switch (type)
        {
            case GameDef.EAttrType.TypeMaxHp:
            case GameDef.EAttrType.TypeCurrentHp: return GetWordString("生命值");
            case GameDef.EAttrType.TypeMoraleAtk: return GetWordString("攻击值");
            case GameDef.EAttrType.TypeCriticalPer: return GetWordString("暴击几率");
            case GameDef.EAttrType.TypeCritAttack: return GetWordString("暴击倍数");
            case GameDef.EAttrType.TypeMoraleDefense: return GetWordString("防御值");
            case GameDef.EAttrType.TypeCrashAtk: return GetWordString("冲击");
            case GameDef.EAttrType.TypeMorale: return GetWordString("士气");
            case GameDef.EAttrType.TypeMoraleRes: return GetWordString("抗性");
            case GameDef.EAttrType.TypeMaxBaseMorale: return GetWordString("士气上限");
            case GameDef.EAttrType.TypeMoraleCharge: return GetWordString("士气充能值");
            case GameDef.EAttrType.TypeAcMoraleCharge: return GetWordString("士气自动充能速度");
            case GameDef.EAttrType.TypeMoraleToRecover: return GetWordString("士气恢复");
            case GameDef.EAttrType.TypeEnergeGetDistance: return GetWordString("零物吸收范围");
            case GameDef.EAttrType.TypeMaxEnerge: return GetWordString("零物上限");
            case GameDef.EAttrType.TypeEnerge: return GetWordString("零物");
            case GameDef.EAttrType.TypeSha: return GetWordString("杀气");
            default: return type.ToString();
        }
    }

    /// <summary>Seconds as hh:mm:ss; a negative time shows as zero.</summary>
    public static string FormatTime(float seconds, FormatTimeFlags flags)
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0f, seconds));
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    private static string _LanguageText(data_TextString row)
    {
        switch (UserSettings.LanguageType)
        {
            case GameDef.ELanguage.ChineseTraditional: return row.traditionalChinese;
            case GameDef.ELanguage.English: return row.english;
            case GameDef.ELanguage.Russian: return row.russian;
            case GameDef.ELanguage.Japanese: return row.japanese;
            case GameDef.ELanguage.Vietnamese: return row.vietnamese;
            case GameDef.ELanguage.Hindi: return row.hindi;
            case GameDef.ELanguage.Indonesian: return row.indonesian;
            case GameDef.ELanguage.Thai: return row.thai;
            case GameDef.ELanguage.Melayu: return row.melayu;
            default: return row.chineseString;
        }
    }

    private static string _Format(string text, object[] args)
    {
        return args == null || args.Length == 0 ? text : string.Format(text, args);
    }

    // ---- Time ----

    /// <summary>Now as Unix seconds.</summary>
    public static long ConvertDateTimeInt()
    {
        return ConvertDateTimeInt(DateTime.Now);
    }

    /// <summary>A local time as Unix seconds.</summary>
    public static long ConvertDateTimeInt(DateTime time)
    {
        return new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    /// <summary>The local time of a Unix-seconds stamp (an empty stamp is 1970).</summary>
    public static DateTime GetTime(string stamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(_ParseStamp(stamp)).LocalDateTime;
    }

    /// <summary>Seconds from now until a Unix-seconds stamp; negative once it has passed.</summary>
    public static float GetCDTime(string stamp)
    {
        return _ParseStamp(stamp) - ConvertDateTimeInt();
    }

    /// <summary>Whether the time falls on today's date.</summary>
    public static bool IsToday(DateTime time)
    {
        return time.Date == DateTime.Now.Date;
    }

    /// <summary>A time stamp in ticks, different on every call.</summary>
    public static string GetTimeStamp()
    {
        long stamp = Math.Max(DateTime.Now.Ticks, s_lastStamp + 1);
        s_lastStamp = stamp;
        return stamp.ToString();
    }

    /// <summary>Milliseconds to seconds.</summary>
    public static float MilliSecToSec(int ms)
    {
        return ms * 0.001f;
    }

    /// <summary>Calls callback(args) after time seconds (real seconds when ignoreTimeScale).</summary>
    public static void DelayFinish(float time, Action<object[]> callback, bool ignoreTimeScale, params object[] args)
    {
        ClientRoot.instance.StartCoroutine(_DelayFinish(time, callback, ignoreTimeScale, args));
    }

    /// <summary>
    /// Sets Time.timeScale. While the game is paused, an unforced change is kept in NextTimeScale
    /// for when the pause ends.
    /// </summary>
    public static void SetTimeScale(float scale, bool force = false)
    {
        if (Global.PauseGame && !force)
        {
            NextTimeScale = scale;
            return;
        }
        Time.timeScale = scale;
        NextTimeScale = 0f;
    }

    private static IEnumerator _DelayFinish(float time, Action<object[]> callback, bool ignoreTimeScale, object[] args)
    {
        float passed = 0f;
        do
        {
            yield return null;
            passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        while (passed < time);
        callback(args);
    }

    private static long _ParseStamp(string stamp)
    {
        long value;
        long.TryParse(stamp, out value);
        return value;
    }

    // ---- Scene graph ----

    /// <summary>The node at a path under root, else the first descendant with that name; null if none.</summary>
    public static GameObject FindNode(this GameObject root, string name)
    {
        if (root == null)
        {
            return null;
        }
        Transform t = FindTransform(root.transform, name);
        return t != null ? t.gameObject : null;
    }

    /// <summary>The T on the node FindNode finds; null if there is no node.</summary>
    public static T FindNode<T>(this GameObject root, string name) where T : Component
    {
        GameObject go = FindNode(root, name);
        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>The transform at a path under root, else the first descendant with that name.</summary>
    public static Transform FindTransform(this Transform root, string name)
    {
        Transform t = root.Find(name);
        for (int i = 0; t == null && i < root.childCount; i++)
        {
            t = FindTransform(root.GetChild(i), name);
        }
        return t;
    }

    /// <summary>
    /// The descendants of root named in names, in that order (null where missing); a part whose bone
    /// list was never assigned (BoneInfo.BoneArray) has none.
    /// </summary>
    public static void FindBones(Transform root, string[] names, ref List<Transform> bones)
    {
        if (names == null)
        {
            return;
        }
        foreach (string name in names)
        {
            bones.Add(FindTransform(root, name));
        }
    }

    /// <summary>The T on the object, added if missing.</summary>
    public static T ScriptGet<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c == null)
        {
            c = go.AddComponent<T>();
        }
        return c;
    }

    /// <summary>The T on the component's object, added if missing.</summary>
    public static T AddComponentIfMissing<T>(this Component self) where T : Component
    {
        return ScriptGet<T>(self.gameObject);
    }

    /// <summary>Puts child under parent with identity local position, rotation and scale.</summary>
    public static void SetIdentityChild(GameObject parent, GameObject child)
    {
        SetIdentityChild(parent.transform, child.transform);
    }

    /// <summary>Puts child under parent with identity local position, rotation and scale.</summary>
    public static void SetIdentityChild(Transform parent, Transform child)
    {
        child.parent = parent;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
    }

    /// <summary>Sets the layer of the object and all its descendants.</summary>
    public static void SetObjectLayer(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetObjectLayer(go.transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>Shows or hides the object; does nothing for null.</summary>
    public static void SetActiveObject(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>A copy of the object.</summary>
    public static UnityEngine.Object Instantiate(UnityEngine.Object original)
    {
        return UnityEngine.Object.Instantiate(original);
    }

    /// <summary>A copy of the object.</summary>
    public static GameObject Instantiate(GameObject original)
    {
        return (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)original);
    }

    /// <summary>Destroys the object; does nothing for null.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            UnityEngine.Object.Destroy(obj);
        }
    }

    /// <summary>Shows an effect and plays its particle systems.</summary>
    public static void PlayEffect(GameObject effect)
    {
        effect.SetActive(true);
        foreach (ParticleSystem ps in effect.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
    }

    /// <summary>Scales an effect uniformly.</summary>
    public static void ScaleEffect(GameObject effect, float scale)
    {
        effect.transform.localScale = Vector3.one * scale;
    }

    // ---- UI ----

    /// <summary>Restarts the tweens on the object itself.</summary>
    public static UITweener[] ResetUITweeners(GameObject go)
    {
        float delay;
        UITweener main;
        return ResetUITweeners(go, out delay, out main);
    }

    /// <summary>
    /// Restarts the tweens on the object itself; delay is when the last of them ends and tweenMain
    /// the tween that ends last (null if none).
    /// </summary>
    public static UITweener[] ResetUITweeners(GameObject go, out float delay, out UITweener tweenMain)
    {
        delay = 0f;
        tweenMain = null;
        List<UITweener> tweens = new List<UITweener>();
        foreach (UITweener tween in go.GetComponentsInChildren<UITweener>(true))
        {
            if (tween.gameObject != go)
            {
                continue;
            }
            tweens.Add(tween);
            tween.ResetToBeginning();
            tween.PlayForward();
            float end = tween.delay + tween.duration;
            if (tweenMain == null || end > delay)
            {
                delay = end;
                tweenMain = tween;
            }
        }
        return tweens.ToArray();
    }

    /// <summary>
    /// Loads the named texture into the UITexture (an empty name clears it); makePixelPerfect
    /// sizes the widget to the texture.
    /// </summary>
    public static void SetUITex(UITexture tex, string name, bool makePixelPerfect = false)
    {
        if (string.IsNullOrEmpty(name))
        {
            tex.mainTexture = null;
            return;
        }
        ResourceCenter.instance.LoadTexture(name, obj =>
        {
            if (tex == null)
            {
                return;
            }
            Texture texture = obj as Texture;
            tex.mainTexture = texture;
            if (makePixelPerfect && texture != null)
            {
                tex.width = texture.width;
                tex.height = texture.height;
            }
        });
    }

    /// <summary>Removes the texture from the UITexture.</summary>
    public static void ClearTexture(UITexture tex)
    {
        tex.mainTexture = null;
    }

    /// <summary>A world position (seen by the main camera) as a position in the NGUI world.</summary>
    public static Vector3 WorldToNGUI(Vector3 world)
    {
        return WorldToNGUI(CameraCon.mainCam, world);
    }

    /// <summary>A world position seen by camera as a position in the NGUI world.</summary>
    public static Vector3 WorldToNGUI(Camera camera, Vector3 world)
    {
        Vector3 pos = ClientRoot.instance.uiCamera.ScreenToWorldPoint(camera.WorldToScreenPoint(world));
        pos.z = 0f;
        return pos;
    }

    /// <summary>A colour from "RRGGBB" or "RRGGBBAA" (also as "#..." or an NGUI "[...]" tag).</summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Trim('[', ']', '#', ' ');
        float a = hex.Length >= 8 ? _HexByte(hex, 6) : 1f;
        return new Color(_HexByte(hex, 0), _HexByte(hex, 2), _HexByte(hex, 4), a);
    }

    private static float _HexByte(string hex, int index)
    {
        return int.Parse(hex.Substring(index, 2), NumberStyles.HexNumber) / 255f;
    }

    // ---- Numbers and geometry ----

    /// <summary>"x,y,z" (optionally in brackets) as a vector.</summary>
    public static Vector3 StringToVector3(string text)
    {
        string[] parts = text.Trim('(', ')', ' ').Split(',');
        return new Vector3(_Float(parts[0]), _Float(parts[1]), _Float(parts[2]));
    }

    /// <summary>Copies an editor vector, times scale.</summary>
    public static void Vector3_Copy(Vector3Data src, ref Vector3 dst, float scale = 1f)
    {
        dst.x = src.Vector3Data_X * scale;
        dst.y = src.Vector3Data_Y * scale;
        dst.z = src.Vector3Data_Z * scale;
    }

    /// <summary>Turns the local (x, z) by the yaw rad (radians) into world axes.</summary>
    public static void Rotate(ref float x, ref float z, float rad)
    {
        float cos = (float)Math.Cos(rad);
        float sin = (float)Math.Sin(rad);
        float nx = x * cos + z * sin;
        z = z * cos - x * sin;
        x = nx;
    }

    /// <summary>
    /// Whether an upright cylinder (bottom centre pos, radius, height) meets a target box (bottom
    /// centre tPos, yaw tRad, size tBounds). rad, the cylinder's yaw, does not change its shape.
    /// </summary>
    public static bool CylinderHitDefineCollision(Vector3 pos, float rad, float radius, float height, Vector3 tPos, float tRad, Vector3 tBounds)
    {
        return _HeightsMeet(pos.y, height, tPos, tBounds) && _NearestDistance(pos, tPos, tRad, tBounds) <= radius;
    }

    /// <summary>
    /// Whether an upright ring (bottom centre pos, radii r1 and r2 in either order, height) meets a
    /// target box: the box reaches the ring's outer circle and is not wholly inside its hole.
    /// </summary>
    public static bool RingHitDefineCollision(Vector3 pos, float rad, float r1, float r2, float height, Vector3 tPos, float tRad, Vector3 tBounds)
    {
        float inner = Mathf.Min(r1, r2);
        float outer = Mathf.Max(r1, r2);
        return _HeightsMeet(pos.y, height, tPos, tBounds)
            && _NearestDistance(pos, tPos, tRad, tBounds) <= outer
            && _FarthestDistance(pos, tPos, tRad, tBounds) >= inner;
    }

    /// <summary>
    /// Whether an upright fan (apex pos, facing yaw rad turned by offsetAngle degrees, radius,
    /// height, opening angle degrees) meets a target box: the box is in reach and its centre lies
    /// within the opening (or the apex is inside the box).
    /// </summary>
    public static bool FanHitDefineCollision(Vector3 pos, float rad, float radius, float height, float angle, float offsetAngle, Vector3 tPos, float tRad, Vector3 tBounds)
    {
        if (!_HeightsMeet(pos.y, height, tPos, tBounds))
        {
            return false;
        }
        float nearest = _NearestDistance(pos, tPos, tRad, tBounds);
        if (nearest > radius)
        {
            return false;
        }
        if (nearest <= 0f)
        {
            return true;
        }
        float toTarget = Mathf.Atan2(tPos.x - pos.x, tPos.z - pos.z) * Mathf.Rad2Deg;
        float facing = rad * Mathf.Rad2Deg + offsetAngle;
        float diff = Math.Abs(((toTarget - facing) % 360f + 540f) % 360f - 180f);
        return diff <= angle * 0.5f;
    }

    private static bool _HeightsMeet(float bottom, float height, Vector3 tPos, Vector3 tBounds)
    {
        return bottom <= tPos.y + tBounds.y && tPos.y <= bottom + height;
    }

    // The point's offset from the box centre in the box's own frame (x across, z along).
    private static Vector2 _LocalOffset(Vector3 point, Vector3 tPos, float tRad)
    {
        float x = point.x - tPos.x;
        float z = point.z - tPos.z;
        Rotate(ref x, ref z, -tRad);
        return new Vector2(Mathf.Abs(x), Mathf.Abs(z));
    }

    private static float _NearestDistance(Vector3 point, Vector3 tPos, float tRad, Vector3 tBounds)
    {
        Vector2 d = _LocalOffset(point, tPos, tRad);
        return new Vector2(Mathf.Max(0f, d.x - tBounds.x * 0.5f), Mathf.Max(0f, d.y - tBounds.z * 0.5f)).magnitude;
    }

    private static float _FarthestDistance(Vector3 point, Vector3 tPos, float tRad, Vector3 tBounds)
    {
        Vector2 d = _LocalOffset(point, tPos, tRad);
        return new Vector2(d.x + tBounds.x * 0.5f, d.y + tBounds.z * 0.5f).magnitude;
    }

    /// <summary>A random index into weights, each picked in proportion to its weight (0 if all are 0).</summary>
    public static int GetRandomWeight(List<int> weights)
    {
        int total = 0;
        foreach (int w in weights)
        {
            total += w;
        }
        int r = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Count; i++)
        {
            r -= weights[i];
            if (r < 0)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>Whether any bit of flag is set in mask.</summary>
    public static bool CheckMask(long mask, long flag)
    {
        return (mask & flag) != 0;
    }

    /// <summary>mask with the bits of flag set.</summary>
    public static long AddMask(long mask, long flag)
    {
        return mask | flag;
    }

    /// <summary>mask with the bits of flag cleared.</summary>
    public static long DelMask(long mask, long flag)
    {
        return mask & ~flag;
    }

    private static float _Float(string text)
    {
        return float.Parse(text.Trim(), CultureInfo.InvariantCulture);
    }

    // ---- Saving ----

    /// <summary>Writes the message to path with protobuf-net; an existing file is kept unless overwrite.</summary>
    public static void SaveProtoFile<T>(string path, bool overwrite, T data)
    {
        if (!overwrite && File.Exists(path))
        {
            return;
        }
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            Serializer.Serialize(stream, data);
        }
    }
}
