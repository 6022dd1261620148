// Stand-in for FairyGUI: views built from the XML view files under Resources/UI/<package>/,
// clicks, controllers with gearDisplay, transitions, a virtual looping list that the pointer
// drags, GoWrapper and Timers. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();

    public delegate void EventCallback1(EventContext context);

    public delegate void TimerCallback(object param);

    public delegate void ListItemRenderer(int index, GObject item);

    public class EventContext
    {
        public object sender;
    }

    public class EventListener
    {
        private readonly List<Delegate> callbacks = new List<Delegate>();
        private readonly object owner;

        public EventListener(object owner)
        {
            this.owner = owner;
        }

        public bool isEmpty => callbacks.Count == 0;

        public void Add(EventCallback0 callback)
        {
            callbacks.Add(callback);
        }

        public void Add(EventCallback1 callback)
        {
            callbacks.Add(callback);
        }

        public void Call()
        {
            foreach (Delegate d in callbacks.ToList())
            {
                if (d is EventCallback0 c0)
                {
                    c0();
                }
                else
                {
                    ((EventCallback1) d)(new EventContext {sender = owner});
                }
            }
        }
    }

    public class DisplayObject
    {
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Holds a scene object inside the UI; disposing the wrapper destroys the object.
    /// </summary>
    public class GoWrapper : DisplayObject
    {
        public GameObject wrapTarget;

        public GoWrapper(GameObject target)
        {
            wrapTarget = target;
        }

        public override void Dispose()
        {
            UnityEngine.Object.Destroy(wrapTarget);
        }
    }

    public class Controller
    {
        public string name;
        /// <summary>
        /// A plain field here: changing it fires no onChanged event, unlike FairyGUI's Controller,
        /// and shown reads it each time instead.
        /// </summary>
        public int selectedIndex;
    }

    public class Transition
    {
        public string name;
        public bool playing;

        /// <summary>
        /// No timeline plays: playing is only set for a fixed 0.5 seconds, whereas a FairyGUI
        /// transition runs for its own length and changes the properties it holds.
        /// </summary>
        public void Play()
        {
            playing = true;
            Timers.inst.Add(0.5f, 1, _ => playing = false);
        }
    }

    public class GObject
    {
        public string name;
        public float x, y, width, height;
        public float scaleX = 1, scaleY = 1;
        public bool visible = true;
        public string text;
        public GComponent parent;
        public DisplayObject displayObject = new DisplayObject();
        public readonly EventListener onClick;
        internal Controller gearController;
        internal int[] gearPages;

        public GObject()
        {
            onClick = new EventListener(this);
        }

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GList asList => this as GList;
        public GGraph asGraph => this as GGraph;

        /// <summary>
        /// Visible, and on a page of its gearDisplay controller where it has one.
        /// </summary>
        public bool shown => visible && (gearController == null || gearPages.Contains(gearController.selectedIndex));

        public void SetScale(float sx, float sy)
        {
            scaleX = sx;
            scaleY = sy;
        }

        public void RemoveSelf()
        {
            parent?.children.Remove(this);
            parent = null;
        }

        public virtual void Dispose()
        {
            displayObject.Dispose();
            RemoveSelf();
        }
    }

    public class GTextField : GObject
    {
    }

    public class GGraph : GObject
    {
        public void SetNativeObject(DisplayObject obj)
        {
            displayObject = obj;
        }
    }

    public class GComponent : GObject
    {
        internal readonly List<GObject> children = new List<GObject>();
        internal readonly List<Controller> controllers = new List<Controller>();
        internal readonly List<Transition> transitions = new List<Transition>();

        public int numChildren => children.Count;

        public GObject GetChild(string childName)
        {
            return children.FirstOrDefault(c => c.name == childName);
        }

        public GObject GetChildAt(int index)
        {
            return children[index];
        }

        public GObject AddChild(GObject child)
        {
            child.RemoveSelf();
            child.parent = this;
            children.Add(child);
            return child;
        }

        public Controller GetController(string controllerName)
        {
            return controllers.FirstOrDefault(c => c.name == controllerName);
        }

        public Transition GetTransition(string transitionName)
        {
            return transitions.FirstOrDefault(t => t.name == transitionName);
        }

        public override void Dispose()
        {
            foreach (GObject child in children.ToList())
            {
                child.Dispose();
            }
            base.Dispose();
        }
    }

    public class GButton : GComponent
    {
    }

    public class ScrollPane
    {
        private readonly GList list;
        private float _posX;
        public readonly EventListener onScroll;
        public readonly EventListener onScrollEnd;

        internal ScrollPane(GList list)
        {
            this.list = list;
            onScroll = new EventListener(list);
            onScrollEnd = new EventListener(list);
        }

        public float posX
        {
            get => _posX;
            set
            {
                _posX = value;
                list.refresh(false);
                onScroll.Call();
            }
        }
    }

    /// <summary>
    /// A virtual list: as many item views as fill its width, each showing item (first + i) of
    /// numItems, wrapping round when it loops.
    /// </summary>
    public class GList : GComponent
    {
        public ListItemRenderer itemRenderer;
        public readonly ScrollPane scrollPane;
        internal string package;
        internal string defaultItem;
        private int items;
        private int shownFirst = int.MinValue;

        public GList()
        {
            scrollPane = new ScrollPane(this);
        }

        public float viewWidth => width;
        private float itemWidth => children.Count > 0 ? children[0].width : 1;
        private int first => (int) Math.Floor(scrollPane.posX / itemWidth);

        /// <summary>
        /// Empty here, since every list in this stub already wraps indices; in FairyGUI a list is
        /// neither virtual nor looping until this is called.
        /// </summary>
        public void SetVirtualAndLoop()
        {
        }

        public int numItems
        {
            get => items;
            set
            {
                items = value;
                while (children.Count == 0 || children.Count * itemWidth < width)
                {
                    AddChild(UIPackage.CreateObject(package, defaultItem));
                }
                refresh(true);
            }
        }

        internal void refresh(bool force)
        {
            if (items == 0 || !force && first == shownFirst)
            {
                return;
            }
            shownFirst = first;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].x = (first + i) * itemWidth;
                itemRenderer(wrap(first + i), children[i]);
            }
        }

        private int wrap(int index)
        {
            return (index % items + items) % items;
        }

        public int GetFirstChildInView()
        {
            return wrap(first);
        }

        public void ScrollToView(int index)
        {
            scrollPane.posX = index * itemWidth;
        }

        internal void endDrag()
        {
            scrollPane.posX = (float) Math.Round(scrollPane.posX / itemWidth) * itemWidth;
            scrollPane.onScrollEnd.Call();
        }
    }

    public class GRoot : GComponent
    {
        public static readonly GRoot inst = new GRoot();
        private GList dragging;
        private float lastX;
        private bool wasHeld;

        public void SetContentScaleFactor(int designWidth, int designHeight)
        {
            // The root simply takes the design size, unlike FairyGUI, which derives a scale factor
            // from the screen size.
            width = designWidth;
            height = designHeight;
        }

        /// <summary>
        /// A press on a list starts a drag that scrolls it; the release snaps it to an item.
        /// </summary>
        internal void update()
        {
            float px = Input.mousePosition.x;
            float py = Screen.height - Input.mousePosition.y;
            if (Input.mouseHeld && !wasHeld)
            {
                dragging = listAt(this, px, py, 0, 0);
            }
            else if (Input.mouseHeld && dragging != null)
            {
                dragging.scrollPane.posX -= px - lastX;
            }
            else if (!Input.mouseHeld && dragging != null)
            {
                dragging.endDrag();
                dragging = null;
            }
            lastX = px;
            wasHeld = Input.mouseHeld;
        }

        private static GList listAt(GComponent com, float px, float py, float ox, float oy)
        {
            for (int i = com.children.Count - 1; i >= 0; i--)
            {
                GObject c = com.children[i];
                if (!c.shown)
                {
                    continue;
                }
                float cx = ox + c.x, cy = oy + c.y;
                if (c is GList l && px >= cx && px < cx + l.width && py >= cy && py < cy + l.height)
                {
                    return l;
                }
                GList found = c is GComponent sub && !(c is GList) ? listAt(sub, px, py, cx, cy) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void clear()
        {
            children.Clear();
            dragging = null;
        }
    }

    public static class UIPackage
    {
        public static GObject CreateObject(string package, string component)
        {
            // A missing view file throws here, whereas FairyGUI's CreateObject returns null for a
            // package or component it does not have.
            XElement view = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "UI", package, component + ".xml"));
            GComponent com = view.Attribute("extention")?.Value == "Button" ? new GButton() : new GComponent();
            com.name = component;
            return build(com, view, package);
        }

        private static GComponent build(GComponent com, XElement view, string package)
        {
            size(com, view);
            foreach (XElement c in view.Elements("controller"))
            {
                com.controllers.Add(new Controller
                {
                    name = (string) c.Attribute("name"), selectedIndex = (int?) c.Attribute("selected") ?? 0
                });
            }
            foreach (XElement t in view.Elements("transition"))
            {
                com.transitions.Add(new Transition {name = (string) t.Attribute("name")});
            }
            foreach (XElement e in view.Element("displayList")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                string src = (string) e.Attribute("src");
                GObject child;
                switch (e.Name.LocalName)
                {
                    case "text":
                        child = new GTextField();
                        break;
                    case "graph":
                        child = new GGraph();
                        break;
                    case "list":
                        child = new GList {package = package, defaultItem = (string) e.Attribute("defaultItem")};
                        break;
                    case "button":
                        child = src == null ? new GButton() : CreateObject(package, src);
                        break;
                    default:
                        child = CreateObject(package, src);
                        break;
                }
                child.name = (string) e.Attribute("name");
                child.text = (string) e.Attribute("text");
                child.visible = (string) e.Attribute("visible") != "false";
                size(child, e);
                XElement gear = e.Element("gearDisplay");
                if (gear != null)
                {
                    child.gearController = com.GetController((string) gear.Attribute("controller"));
                    child.gearPages = ((string) gear.Attribute("pages")).Split(',').Select(int.Parse).ToArray();
                }
                com.AddChild(child);
            }
            return com;
        }

        private static void size(GObject obj, XElement e)
        {
            float[] xy = ((string) e.Attribute("xy"))?.Split(',').Select(float.Parse).ToArray();
            float[] wh = ((string) e.Attribute("size"))?.Split(',').Select(float.Parse).ToArray();
            if (xy != null)
            {
                obj.x = xy[0];
                obj.y = xy[1];
            }
            if (wh != null)
            {
                obj.width = wh[0];
                obj.height = wh[1];
            }
        }
    }

    public class Timers
    {
        public static readonly Timers inst = new Timers();

        private class Timer
        {
            public float interval;
            public float elapsed;
            public int repeat;
            public TimerCallback callback;
            public object param;
        }

        private readonly List<Timer> timers = new List<Timer>();

        /// <summary>
        /// Adding a callback that is already there starts it anew with the new values. A repeat of
        /// 0 or less repeats for ever.
        /// </summary>
        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam = null)
        {
            Timer t = timers.FirstOrDefault(x => x.callback == callback);
            if (t == null)
            {
                t = new Timer {callback = callback};
                timers.Add(t);
            }
            t.interval = interval;
            t.elapsed = 0;
            t.repeat = repeat;
            t.param = callbackParam;
        }

        public void Remove(TimerCallback callback)
        {
            timers.RemoveAll(t => t.callback == callback);
        }

        internal void update(float deltaTime)
        {
            foreach (Timer t in timers.ToList())
            {
                if (!timers.Contains(t))
                {
                    continue;
                }
                t.elapsed += deltaTime;
                if (t.elapsed + 1e-4f < t.interval)
                {
                    continue;
                }
                t.elapsed = 0;
                if (t.repeat > 0 && --t.repeat == 0)
                {
                    timers.Remove(t);
                }
                try
                {
                    t.callback(t.param);
                }
                catch (Exception e)
                {
                    // As FairyGUI does, a failing callback is logged and the timers go on.
                    Debug.Log(e);
                }
            }
        }

        internal void clear()
        {
            timers.Clear();
        }
    }
}
