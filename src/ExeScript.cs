using System;
using System.Globalization;
using UnityEngine;
using static GameDef;

/// <summary>
/// Runs the script commands of the action, attack, buff and scene-trigger tables, written
/// "name(arg, arg, ...)". The commands act on self (the first actor):
/// addunit(unitId, count) summons count units (default 1) at self, in its camp;
/// transmit_point(x, y, z) moves self to the point, in hundredths of a metre;
/// add_attr(type, reset, scale, amount) adds amount to the attribute (scale 1: amount percent of it);
/// niu_01_mat(lerp) sets the "niu_01" skin's material blend.
/// An unknown command is logged and ignored.
/// </summary>
public class ExeScript : Singleton<ExeScript>
{
    private static readonly char[] ArgSeparators = ", ".ToCharArray();

    /// <summary>Parses "name(args)" and runs it.</summary>
    public void ExeScriptCmd(string cmd, GameActor owner, GameActor target)
    {
        if (string.IsNullOrEmpty(cmd))
        {
            return;
        }
        int open = cmd.IndexOf('(');
        if (open < 0)
        {
            ExeScriptCmd(cmd.Trim(), string.Empty, owner, target);
            return;
        }
        int close = cmd.LastIndexOf(')');
        string param = close > open ? cmd.Substring(open + 1, close - open - 1) : cmd.Substring(open + 1);
        ExeScriptCmd(cmd.Substring(0, open).Trim(), param, owner, target);
    }

    /// <summary>Runs the named command with its comma-separated parameters.</summary>
    public void ExeScriptCmd(string name, string param, GameActor self, GameActor other)
    {
        string[] args = (param ?? string.Empty).Split(ArgSeparators, StringSplitOptions.RemoveEmptyEntries);
        switch (name)
        {
            case "addunit":
                _AddUnit(self, int.Parse(args[0]), args.Length > 1 ? int.Parse(args[1]) : 1);
                break;
            case "transmit_point":
                self.Position = new Vector3(_Float(args[0]), _Float(args[1]), _Float(args[2])) * 0.01f;
                break;
            case "add_attr":
                _AddAttr(self, (EAttrType)int.Parse(args[0]), int.Parse(args[2]) > 0, _Float(args[3]));
                break;
            case "niu_01_mat":
                SkinnedMeshRenderer skin = Utility.FindNode<SkinnedMeshRenderer>(self.Get_Model(), "niu_01");
                if (skin)
                {
                    skin.sharedMaterial.SetFloat("_m2lerp", _Float(args[0]));
                }
                break;
            default:
                SingletonMonoBehavior<Logger>.instance.Warning("Unknown script command {0}({1})", name, param);
                break;
        }
    }

    /// <summary>Shakes the camera for leftTime seconds, freq times a second, amp metres.</summary>
    public void CameraShake(float leftTime, float freq, float amp)
    {
        CameraCon.instance.Shake(leftTime, freq, amp);
    }

    private static void _AddUnit(GameActor self, int unitId, int count)
    {
        // One summon event per unit, placed at self (local offset zero) and in its camp.
        ProtoBuf.EventData data = new ProtoBuf.EventData { UnitID = (ushort)unitId, Local = true };
        for (int i = 0; i < count; i++)
        {
            SummonUnitEvent summon = GameEventManager.instance.SummonUnitEventPool.Get();
            summon.Init(data, self, self);
            GameEventManager.instance.EnQueue(summon);
        }
    }

    private static void _AddAttr(GameActor self, EAttrType type, bool percent, float amount)
    {
        float value = percent ? self.Attribute.GetAttribute(type) * amount * 0.01f : amount;
        // Morale goes through AddMorale, as buffs do, so the bar follows.
        if (type == EAttrType.TypeMorale)
        {
            self.AddMorale(value);
        }
        else
        {
            self.Attribute.AddAttribute(type, value);
        }
    }

    private static float _Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
