// Stand-in for the EZ GUI add-on (global namespace): sprites and texts hold their state, buttons call
// their script's method by name when pressed, scroll lists create items from a prefab, animations move
// their object over real time. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: StandIn]

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG }
    public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
    object Data { get; set; }
    GameObject gameObject { get; }
    void AddInputDelegate(EZInputDelegate del);
}

public interface IUIListObject : IUIObject { }

public abstract class SpriteRoot : MonoBehaviour
{
    public float width = 1, height = 1;
    public Color color = Color.white;
    public float truncateRight = 1, truncateTop = 1;
    private bool hidden;
    public Vector2 TopLeft { get { return new Vector2(-width / 2, height / 2); } }
    public Vector2 BottomRight { get { return new Vector2(width * (truncateRight - 0.5f), -height / 2); } }
    /// <summary>
    /// Hide only stores the flag here, and nothing changes on screen, unlike EZ GUI, where a hidden
    /// sprite is no longer drawn.
    /// </summary>
    public void Hide(bool tf) { hidden = tf; }
    public bool IsHidden() { return hidden; }
    public void SetColor(Color c) { color = c; }
    public void TruncateRight(float pct) { truncateRight = pct; }
    public void TruncateTop(float pct) { truncateTop = pct; }
}

public abstract class SpriteBase : SpriteRoot
{
    public float framerate = 15;
    public bool animating, animPaused;
    public bool IsAnimating() { return animating && !animPaused; }
    public void PauseAnim() { animPaused = true; }
    public void UnpauseAnim() { animPaused = false; }
    public void SetFramerate(float fps) { framerate = fps; }
}

public abstract class AutoSpriteBase : SpriteBase
{
    public int animation = -1, frame;
    /// <summary>
    /// Playing an animation here only records its index and sets animating; no frames ever advance,
    /// unlike EZ GUI, which steps the sprite through the animation's frames.
    /// </summary>
    public void DoAnim(int index) { animation = index; animating = true; }
    public void PlayAnim(int index) { animation = index; frame = 0; animating = true; }
    public void SetCurFrame(int index) { frame = index; }
}

public class PackedSprite : AutoSpriteBase { }

public class SimpleSprite : SpriteRoot { }

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    public bool controlIsEnabled = true;
    private EZInputDelegate inputDelegates;
    public object Data { get; set; }
    public SpriteText spriteText { get { return GetComponentInChildren<SpriteText>(); } }
    public string Text { set { if (spriteText) spriteText.Text = value; } }
    public void AddInputDelegate(EZInputDelegate del) { inputDelegates += del; }

    /** Whether a press reaches the control: input unlocked, the control enabled and its collider on. */
    protected bool Pressable
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && controlIsEnabled && gameObject.active && !UIManager.locked && (c == null || c.enabled);
        }
    }

    public virtual void OnInput(POINTER_INFO ptr)
    {
        if (inputDelegates != null) inputDelegates(ref ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) Tapped();
    }

    protected virtual void Tapped() { }

    /** Host: a press and release on the control, as a player's click. False when the press is not taken. */
    public bool Press()
    {
        if (!Pressable) return false;
        OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.PRESS });
        OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
        return true;
    }

    protected static void Invoke(MonoBehaviour script, string method)
    {
        if (!script || string.IsNullOrEmpty(method)) return;
        MethodInfo m = null;
        for (Type t = script.GetType(); t != null && m == null; t = t.BaseType)
            m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        if (m == null) { Debug.LogError("No method " + method + " on " + script.name); return; }
        try { m.Invoke(script, null); }
        catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
    }
}

public class UIButton : AutoSpriteControlBase, IUIListObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    protected override void Tapped() { Invoke(scriptWithMethodToInvoke, methodToInvoke); }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public string[] states = { "On", "Off" };
    private int state;
    public string StateName { get { return states[state]; } }
    public int GetStateIndex(string stateName) { return Array.IndexOf(states, stateName); }
    public void SetToggleState(int s) { state = s; }
    protected override void Tapped()
    {
        state = (state + 1) % states.Length;
        Invoke(scriptWithMethodToInvoke, methodToInvoke);
    }
}

/** A button that belongs to a panel manager: a press brings in its panel, where it names one (-1: none). */
public class UIBtnChangePanel : UIButton
{
    public UIPanelManager panelManager;
    public int panel = -1;
    protected override void Tapped()
    {
        base.Tapped();
        if (panel >= 0 && panelManager) panelManager.BringIn(panel, UIPanelManager.MENU_DIRECTION.Forwards);
    }
}

/** Counts input locks; while any is held no control takes a press. */
public class UIManager : MonoBehaviour
{
    private int locks;
    internal static bool locked { get { return FindObjectsOfType(typeof(UIManager)).Any(m => ((UIManager)m).locks > 0); } }
    public void LockInput() { locks++; }
    public void UnlockInput() { if (locks > 0) locks--; }
}

public abstract class UIPanelBase : MonoBehaviour, IUIObject
{
    public int index;
    private EZInputDelegate inputDelegates;
    public object Data { get; set; }
    public void AddInputDelegate(EZInputDelegate del) { inputDelegates += del; }
}

public class UIPanel : UIPanelBase { }

/** Shows one of its child panels at a time. */
public class UIPanelManager : MonoBehaviour
{
    public enum MENU_DIRECTION { Auto, Forwards, Backwards }
    private UIPanelBase current;
    /** The panel shown; at first the first child panel. */
    public UIPanelBase CurrentPanel { get { return current ? current : GetComponentsInChildrenAll().FirstOrDefault(); } }
    public void BringIn(int panelIndex, MENU_DIRECTION dir)
    {
        foreach (UIPanelBase p in GetComponentsInChildrenAll())
        {
            bool show = p.index == panelIndex;
            p.gameObject.SetActiveRecursively(show);
            if (show) current = p;
        }
    }
    private IEnumerable<UIPanelBase> GetComponentsInChildrenAll()
    {
        foreach (Transform child in transform)
        {
            UIPanelBase p = child.GetComponent<UIPanelBase>();
            if (p) yield return p;
        }
    }
}

public class UIScrollList : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    private readonly List<IUIListObject> items = new List<IUIListObject>();
    private IUIListObject selected;
    private EZInputDelegate inputDelegates;
    public object Data { get; set; }
    public int Count { get { return items.Count; } }
    public float ScrollPosition { get; set; }
    public IUIListObject SelectedItem { get { return selected; } }
    public void AddInputDelegate(EZInputDelegate del) { inputDelegates += del; }
    public IUIListObject GetItem(int index) { return items[index]; }

    public IUIListObject CreateItem(GameObject prefab) { return CreateItem(prefab, null); }
    public IUIListObject CreateItem(GameObject prefab, string text)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.parent = transform;
        IUIListObject item = (IUIListObject)go.GetComponent(typeof(IUIListObject));
        if (text != null) ((AutoSpriteControlBase)item).Text = text;
        items.Add(item);
        return item;
    }

    /// <summary>
    /// This stub jumps the scroll position at once and ignores scrollTime, while EZ GUI scrolls to
    /// the item over that many seconds.
    /// </summary>
    public void ScrollToItem(int index, float scrollTime) { ScrollPosition = items.Count > 1 ? (float)index / (items.Count - 1) : 0; }

    /** Host: a player's tap on an item selects it and calls the list's method. */
    public void Select(int index)
    {
        if (UIManager.locked) return;
        selected = items[index];
        POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP };
        if (inputDelegates != null) inputDelegates(ref ptr);
        UIButton button = selected as UIButton;
        if (button) button.OnInput(ptr);
        if (scriptWithMethodToInvoke) scriptWithMethodToInvoke.SendMessage(methodToInvoke);
    }
}

public class SpriteText : MonoBehaviour
{
    public string text = "";
    public float characterSize = 1, lineSpacing = 1.1f;
    public float characterSpacing = 1;
    public Color color = Color.white;
    private bool hidden;
    /// <summary>
    /// Setting Text only stores the string in this stub; EZ GUI also rebuilds the displayed
    /// characters.
    /// </summary>
    public string Text { get { return text; } set { text = value; } }
    public float CharacterSpacing { get { return characterSpacing; } set { characterSpacing = value; } }
    public void Hide(bool tf) { hidden = tf; }
    public bool IsHidden() { return hidden; }
    public void SetCharacterSize(float size) { characterSize = size; }
    public void SetColor(Color c) { color = c; }
    public void SetLineSpacing(float spacing) { lineSpacing = spacing; }
}

public abstract class EZAnimation
{
    public enum ANIM_MODE { By, To, LoopPingPong }
    public delegate void CompletionDelegate(EZAnimation anim);
    public delegate float Interpolator(float time, float start, float delta, float duration);

    public bool Paused { get; set; }
    protected GameObject subject;
    protected Vector3 begin, end;
    private ANIM_MODE mode;
    private Interpolator interp;
    private float duration, delay, elapsed;
    private CompletionDelegate startDel, doneDel;
    private bool begun;

    private static readonly List<EZAnimation> running = new List<EZAnimation>();
    private static float lastRealtime = -1;

    static EZAnimation() { Engine.Frames += Tick; }

    public static float sinusInOut(float time, float start, float delta, float duration)
    {
        return -delta / 2f * (Mathf.Cos(Mathf.PI * time / duration) - 1f) + start;
    }

    protected void Start(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
    {
        running.RemoveAll(a => a.subject == sub && a.GetType() == GetType());
        subject = sub;
        this.mode = mode;
        this.begin = begin;
        end = mode == ANIM_MODE.By ? begin + dest : dest;
        this.interp = interp;
        duration = dur;
        this.delay = delay;
        this.startDel = startDel;
        doneDel = del;
        running.Add(this);
        if (lastRealtime < 0 || lastRealtime > Time.realtimeSinceStartup) lastRealtime = Time.realtimeSinceStartup;
    }

    protected abstract void Apply(Vector3 value);

    /** Advances every running animation by the real time since the last frame. */
    private static void Tick()
    {
        float now = Time.realtimeSinceStartup, dt = lastRealtime < 0 || now < lastRealtime ? 0 : now - lastRealtime;
        lastRealtime = now;
        foreach (EZAnimation a in running.ToArray())
        {
            if (!a.subject) { running.Remove(a); continue; }
            if (!a.Paused) a.Advance(dt);
        }
    }

    private void Advance(float dt)
    {
        elapsed += dt;
        if (elapsed < delay) return;
        if (!begun) { begun = true; if (startDel != null) startDel(this); }
        float t = Math.Min(elapsed - delay, duration);
        Vector3 delta = end - begin;
        Apply(duration <= 0 ? end : new Vector3(interp(t, begin.x, delta.x, duration), interp(t, begin.y, delta.y, duration), interp(t, begin.z, delta.z, duration)));
        if (elapsed - delay < duration) return;
        if (mode == ANIM_MODE.LoopPingPong)
        {
            Vector3 b = begin; begin = end; end = b;
            elapsed = delay;
            return;
        }
        running.Remove(this);
        if (doneDel != null) doneDel(this);
    }
}

public class AnimatePosition : EZAnimation
{
    public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
    {
        AnimatePosition a = new AnimatePosition();
        a.Start(sub, mode, begin, dest, interp, dur, delay, startDel, del);
        return a;
    }
    protected override void Apply(Vector3 value) { subject.transform.localPosition = value; }
}

public class AnimateScale : EZAnimation
{
    public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
    {
        AnimateScale a = new AnimateScale();
        a.Start(sub, mode, begin, dest, interp, dur, delay, startDel, del);
        return a;
    }
    protected override void Apply(Vector3 value) { subject.transform.localScale = value; }
}
