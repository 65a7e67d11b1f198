// Stand-in for the Unity engine (UnityEngine): the scene and prefab files. Unity builds scenes
// and prefabs from asset files, which are not written; this builder makes them instead from the
// class names the code expects (a short table below holds the names that differ), filling every
// serialized field of a Unity object type with a blank object of its type, as the asset would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class SceneBuilder
    {
        /// <summary>Scene name → the components on its root object (besides the window and toast controllers).</summary>
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { "LoginScene", new[] { "LoginController" } },
            { "HallScene", new[] { "HallController", "ChampionView", "AdvertView" } },
            { "GameTableScene", new[] { "GameTableController", "GameTableRecController" } },
            { "LoadingScene", new[] { "AsyncSceneLoader", "LoadingView" } },
        };
        /// <summary>Every scene has these on its root.</summary>
        public static readonly string[] Common = { "UIWindowController", "UIGameToastController" };
        /// <summary>Prefab name → the class it carries, where the two differ.</summary>
        public static readonly Dictionary<string, string> PrefabClasses = new Dictionary<string, string>
        {
            { "MessageBox", "UIMessageBox" },
            { "AlphaLoadingWindow", "LoadingWindow" },
            { "FinshPlayerItem", "UIGameFinshPlayer" },
            { "GameResultGroupView", "PokerResultGroupView" },
            { "PokerWaitforActionView", "WaitforActionView" },
            { "AdvertImage", "AdvertImageView" },
            { "ChampionItem", "ChampionItemView" },
        };
        /// <summary>Fields of the engine's own controls that their asset fills.</summary>
        public static readonly HashSet<string> EngineFilled = new HashSet<string> { "ScrollRect.content", "InputField.textComponent" };
        /// <summary>Objects a scene or prefab keeps inactive ("Class.Field", such as templates that are copied).</summary>
        public static readonly HashSet<string> Inactive = new HashSet<string>
        {
            "UIMessageBox.ButtonTemplateBlue", "UIMessageBox.ButtonTemplateYellow", "UIGameToastController.Template",
            "GameTableController.AutoPlayLayout", "CreateRoomWindow.MainViews", "ArenaTypeItemView.HighlightView",
            // Badges and action buttons that their controller's setters show only when the data changes them.
            "PlayerController.Banker", "PlayerController.Master", "PlayerController.Ready", "PlayerController.Offline",
            "PlayerController.Highlighting", "PlayerController.Winer", "PlayerController.TimeLeft",
            "PlayPokerController.PlayPokerView", "PlayPokerController.BankerPokerView",
            "WaitForActionController.CHI_Normal", "WaitForActionController.PENG_Normal", "WaitForActionController.HU_Normal", "WaitForActionController.GUO_Normal",
        };
        /// <summary>GameObject fields whose object carries a component ("Class.Field" → class).</summary>
        public static readonly Dictionary<string, string> FieldClasses = new Dictionary<string, string>
        {
            { "UIGameToastController.Template", "UIGameToast" },
        };
        /// <summary>Components that an object of a class also carries (class → other classes).</summary>
        public static readonly Dictionary<string, string[]> Companions = new Dictionary<string, string[]>
        {
            { "UIMessageBoxButton", new[] { "Button" } },
            { "TextLenthLimit", new[] { "Text" } },
            { "CheckItem", new[] { "Toggle", "CanvasGroup" } },
            { "ImageNum", new[] { "HorizontalLayoutGroup" } },
            { "PokerGroupView", new[] { "CanvasGroup" } },
            { "PlayerController", new[] { "UISpeakerSign" } },
        };
        /// <summary>Classes whose object is a button that calls one of their methods (class → method).</summary>
        public static readonly Dictionary<string, string> ClickWiring = new Dictionary<string, string>
        {
            { "ToggleView", "OnClick" }, { "ArenaItemView", "OnClick" }, { "ArenaTypeItemView", "OnClick" },
            { "BagItemView", "OnClick" }, { "NoticeItemView", "OnClick" }, { "RechargeItemView", "OnClick" },
            { "ChatItemView", "OnClick" }, { "JoinRoomHistoryItem", "OnClick" },
        };
        /// <summary>Classes that clear their own children: the objects their fields name are their siblings.</summary>
        public static readonly HashSet<string> ClearsOwnChildren = new HashSet<string> { "HandsPokerView", "OtherHandsPokerView" };
        /// <summary>Objects that sit in a container of their own ("Class.Field"; the code shows or hides the container).</summary>
        public static readonly HashSet<string> InContainer = new HashSet<string> { "ArenaPrizeView.RankTextView" };
        /// <summary>Objects that sit inside another field's object of the same class ("Class.Field" → the container field), which the code shows or hides.</summary>
        public static readonly Dictionary<string, string> Inside = new Dictionary<string, string>
        {
            { "ArenaRoomWindow.TicketNumView", "TicketView" }, { "ArenaRoomWindow.LongdouNumView", "LongdouView" },
            { "ArenaTypeItemView.NormalText", "NormalView" }, { "ArenaTypeItemView.HighlightText", "HighlightView" },
        };
        /// <summary>
        /// Option items a prefab holds ("Class.Field", "Class.Field[N]" for an array's element, or the class alone for its own
        /// object): each spec is "Handler Id Id…"; an Id ending in '*' starts on, and Ids joined by '|' are one toggle group.
        /// Each item is a CheckItem with that Id (or a Toggle where the handler takes one) whose toggle calls the class's
        /// handler with the item; a field's object that is already such an item is the item itself.
        /// </summary>
        public static readonly Dictionary<string, string[]> Options = new Dictionary<string, string[]>
        {
            { "CreateRoomWindow", new[] { "OnAutoBuyCardChanged 1*" } },
            { "CreateRoomWindow.FourMarkView", new[] { "OnFourMarkChanged 1*" } },
            { "CreateRoomWindow.YiPaoShuangXiangView", new[] { "OnWinBySelfOnlyChanged 2" } },
            // One panel a game type (GameType Default, King), its items on as OnClickPlayType's defaults for that type.
            { "CreateRoomWindow.MainViews[0]", new[] { "OnMinPointsChanged 10*|15", "OnPointToScoreChanged 5*|10", "OnWinBySelfTypeChanged 1*|2",
                "OnWinBySelfOnlyChanged 0|1*", "OnMarksChanged 0* 1 2*", "OnSpecialHuChanged 1*", "OnGameModeChanged 0*|1", "OnAgentChanged 1" } },
            { "CreateRoomWindow.MainViews[1]", new[] { "OnMinPointsChanged 10|15*", "OnPointToScoreChanged 5*|10", "OnWinBySelfTypeChanged 1|2*",
                "OnWinBySelfOnlyChanged 0|1*", "OnMarksChanged 0* 1 2*", "OnSpecialHuChanged 1*", "OnGameModeChanged 0*|1", "OnAgentChanged 1" } },
        };
        /// <summary>Array fields whose length the scene fixes ("Class.Field" → length); others get one element.</summary>
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>
        {
            { "GameTableController.Players", 4 },
            { "GameTableRecController.Players", 4 },
            { "GameTableRecController.OtherHandsPokerView", 3 },
            { "RanklItemView.TopViews", 3 },
            { "ImageNum.Sprites", 10 },
            { "JoinRoomWindow.NumberViews", 6 },
            { "LocationInfoWindow.PlayersAvatar", 4 },
            { "LocationInfoWindow.PlayersLocation", 4 },
            { "LocationInfoWindow.Players", 4 },
            { "LocationInfoWindow.DistanceValues", 4 },
            { "LocationInfoWindow.Distances", 4 },
            { "GameResultWindow.Players", 3 },
            { "DrawScoreWindow.Players", 3 },
            { "CreateRoomWindow.HighLightViews", 2 },
            { "CreateRoomWindow.MainViews", 2 },
            { "ArenaRoomWindow.PrizeViews", 3 },
            { "ArenaRoomWindow.PrizeLines", 3 },
            { "ArenaWaitingView.RankViews", 3 },
        };
        /// <summary>Serialized values a scene or prefab sets on its objects ("Name.Field" → value, Name the prefab's or the class's).</summary>
        public static readonly Dictionary<string, object> FieldValues = new Dictionary<string, object>
        {
            { "RankTopItem.IsTop3", true },
            // A scene's own toast controller takes the toasts that the server's actions send (id 0).
            { "LoginScene.Id", 0 }, { "HallScene.Id", 0 }, { "GameTableScene.Id", 0 },
        };
        /// <summary>Windows a scene keeps as its UIWindowController's WindowTemplates (scene → window classes).</summary>
        public static readonly Dictionary<string, string[]> WindowTemplates = new Dictionary<string, string[]>
        {
            { "GameTableScene", new[] { "GameResultWindow", "ChatWindow", "FreeMatchingContinueWindow" } },
        };
        /// <summary>Fields of a scene's window templates that point at the scene's own objects ("Class.Field" → "Class.Field[N]").</summary>
        public static readonly Dictionary<string, string> SceneReferences = new Dictionary<string, string>
        {
            { "ChatWindow.PlayerMe", "GameTableController.Players[0]" },
        };
        /// <summary>Persistent listeners a scene file wires: "Class.EventField" → "Class.Method" of the scene's objects.</summary>
        public static readonly Dictionary<string, string> Listeners = new Dictionary<string, string>
        {
            { "HandsPokerView._playPokerEvent", "GameTableController.OnPlayCard" },
            { "WaitForActionController.actionEvent", "GameTableController.SendWaitforAction" },
            { "GameResultWindow.GoOnEvent", "GameTableController.OnClickGameFinshGoOn" },
        };

        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        /// <summary>The game's components made for the scene or prefab being built: one object a class, referenced by every field of that class.</summary>
        static Dictionary<Type, Component> sMade = new Dictionary<Type, Component>();
        static readonly Dictionary<Type, Array> sMadeArrays = new Dictionary<Type, Array>();

        public static Type FindType(string name)
        {
            if (sTypes.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract)
                .OrderBy(x => x.Assembly == typeof(Object).Assembly ? 1 : 0).FirstOrDefault();
            return sTypes[name] = t;
        }

        /// <summary>Builds the named scene's root object (set as SceneManager.Builder).</summary>
        public static void Build(string scene)
        {
            if (!Scenes.TryGetValue(scene, out var classes)) throw new ArgumentException($"Scene '{scene}' is not in the build");
            var root = new GameObject(scene);
            root.mActive = false;
            sMade.Clear();
            sMadeArrays.Clear();
            foreach (var name in classes.Concat(Common)) Add(root, FindType(name));
            foreach (var c in root.mComponents.ToArray()) Fill(c, root, 0);
            SetValues(root, scene);
            if (WindowTemplates.TryGetValue(scene, out var windows) && FindType("UIWindowController") is Type wc && FindType("UIWindow") is Type uw)
                foreach (var name in windows)
                {
                    var go = new GameObject(name) { mActive = false };
                    EngineLoop.Roots.Remove(go);
                    go.transform.mParent = root.transform;
                    root.transform.mChildren.Add(go.transform);
                    var w = Add(go, uw);
                    uw.GetField("WindowName").SetValue(w, name);
                    var main = Add(go, FindType(name));
                    foreach (var r in SceneReferences.Where(r => r.Key.StartsWith(name + ".")))
                    {
                        var path = r.Value.Split('.');
                        main.GetType().GetField(r.Key.Split('.')[1]).SetValue(main, FieldValue(root.GetComponent(FindType(path[0])), path[1]));
                    }
                    foreach (var c in go.mComponents.ToArray()) Fill(c, root, 1);
                    ((IList)wc.GetField("WindowTemplates").GetValue(root.GetComponent(wc))).Add(w);
                }
            var all = root.GetComponentsInChildren<Component>(true);
            foreach (var l in Listeners)
            {
                var (owner, field) = (l.Key.Split('.')[0], l.Key.Split('.')[1]);
                var (target, method) = (l.Value.Split('.')[0], l.Value.Split('.')[1]);
                var t = all.FirstOrDefault(c => c.GetType().Name == target);
                foreach (var c in all.Where(c => c.GetType().Name == owner && t != null))
                    (c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c) as UnityEventBase)?.AddPersistentListener(t, method);
            }
            root.SetActive(true);
        }

        /// <summary>Builds the prefab at a Resources path (set as Resources.Provider).</summary>
        public static Object BuildPrefab(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var go = EngineLoop.Asset(name);
            sMade.Clear();
            sMadeArrays.Clear();
            if (path.StartsWith("Prefabs/Windows/") && (name.EndsWith("Window") || name == "MessageBox") && type == typeof(GameObject) && FindType("UIWindow") is Type window)
            {
                go.mActive = false;
                var w = go.AddComponent(window, false);
                window.GetField("WindowName")?.SetValue(w, name);
            }
            var cls = typeof(Component).IsAssignableFrom(type) ? type : FindType(PrefabClasses.TryGetValue(name, out var n) ? n : name);
            Component main = cls == null ? null : Add(go, cls);
            foreach (var c in go.mComponents.ToArray()) Fill(c, go, 0);
            SetValues(go, name);
            foreach (var c in go.GetComponentsInChildren<Component>(true)) AddOptions(c, go);
            return typeof(Component).IsAssignableFrom(type) ? main : go;
        }

        static void SetValues(GameObject go, string name)
        {
            foreach (var c in go.mComponents.ToArray())
                foreach (var f in Fields(c.GetType()))
                    if (FieldValues.TryGetValue($"{name}.{f.Name}", out var v)) f.SetValue(c, v);
        }

        static Component Add(GameObject go, Type t)
        {
            var c = go.GetComponent(t) ?? go.AddComponent(t, false);
            if (Companions.TryGetValue(t.Name, out var more))
                foreach (var m in more) if (FindType(m) is Type mt && go.GetComponent(mt) == null) go.AddComponent(mt, false);
            if (ClickWiring.TryGetValue(t.Name, out var method))
                ((UI.Button)(go.GetComponent(typeof(UI.Button)) ?? go.AddComponent(typeof(UI.Button), false))).onClick.AddPersistentListener(c, method);
            return c;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        yield return f;
        }

        static void Fill(Component c, GameObject root, int depth)
        {
            if (depth > 8 || c is Transform) return;
            var used = new HashSet<Component>();
            foreach (var f in Fields(c.GetType()))
            {
                // The engine's own controls keep their defaults, but what their asset always holds.
                if (c.GetType().Assembly == typeof(Object).Assembly && !EngineFilled.Contains($"{f.DeclaringType.Name}.{f.Name}")) continue;
                var ft = f.FieldType;
                if (typeof(UnityEventBase).IsAssignableFrom(ft) && f.GetValue(c) == null && !ft.IsAbstract) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                if (f.GetValue(c) is Object existing && existing != null) continue;
                // A field of a type that its object also carries is that object's own component.
                if (Companions.TryGetValue(c.GetType().Name, out var own) && own.Contains(ft.Name) && c.GetComponent(ft) is Component mine) { f.SetValue(c, mine); continue; }
                if (ft.IsArray && IsObjectType(ft.GetElementType()))
                {
                    if (f.GetValue(c) is Array a && a.Length > 0) continue;
                    ArrayLengths.TryGetValue($"{c.GetType().Name}.{f.Name}", out var len);
                    len = len == 0 ? 1 : len;
                    var et = ft.GetElementType();
                    if (et.Assembly != typeof(Object).Assembly && sMadeArrays.TryGetValue(et, out var same) && same.Length == len) { f.SetValue(c, same); continue; }
                    var arr = Array.CreateInstance(et, len);
                    for (int i = 0; i < len; i++)
                    {
                        // Each element (a seat) holds its own objects, shared within it alone.
                        var outer = sMade;
                        sMade = new Dictionary<Type, Component>();
                        arr.SetValue(Make(et, $"{f.Name}{i}", c, root, depth, false), i);
                        sMade = outer;
                    }
                    if (et.Assembly != typeof(Object).Assembly) sMadeArrays[et] = arr;
                    f.SetValue(c, arr);
                }
                else if (IsObjectType(ft))
                {
                    // Fields of different objects share the scene's one object of a class; two fields of one object never do.
                    var o = Make(ft, f.Name, c, root, depth, true);
                    if (o is Component oc && used.Contains(oc)) o = Make(ft, f.Name, c, root, depth, false);
                    if (o is Component nc) used.Add(nc);
                    if (InContainer.Contains($"{c.GetType().Name}.{f.Name}") && o is Component inner)
                    {
                        var box = new GameObject(f.Name + "Container");
                        EngineLoop.Roots.Remove(box);
                        var t = inner.transform;
                        box.transform.mParent = t.mParent;
                        t.mParent.mChildren[t.mParent.mChildren.IndexOf(t)] = box.transform;
                        t.mParent = box.transform;
                        box.transform.mChildren.Add(t);
                    }
                    f.SetValue(c, o);
                }
                if (FieldClasses.TryGetValue($"{c.GetType().Name}.{f.Name}", out var fc) && f.GetValue(c) is GameObject fg)
                    Fill(Add(fg, FindType(fc)), root, depth + 1);
                if (Inactive.Contains($"{c.GetType().Name}.{f.Name}"))
                    foreach (var o in f.GetValue(c) is Array all ? all.Cast<object>() : new[] { f.GetValue(c) }) ((o as Component)?.gameObject ?? o as GameObject).mActive = false;
            }
            foreach (var f in Fields(c.GetType()))
                if (Inside.TryGetValue($"{c.GetType().Name}.{f.Name}", out var box) && f.GetValue(c) is Object inner && c.GetType().GetField(box)?.GetValue(c) is Object outer)
                {
                    var t = (inner as Component)?.transform ?? ((GameObject)inner).transform;
                    t.SetParent((outer as Component)?.transform ?? ((GameObject)outer).transform, false);
                }
        }

        /// <summary>The value of a component's field ("Field"), or of an element of its array field ("Field[N]").</summary>
        static object FieldValue(Component c, string field)
        {
            var path = field.Split('[', ']');
            var v = c.GetType().GetField(path[0]).GetValue(c);
            return v is Array a ? a.GetValue(int.Parse(path[1])) : v;
        }

        /// <summary>Adds the option items that the Options table gives for a component's class and its fields.</summary>
        static void AddOptions(Component c, GameObject root)
        {
            foreach (var option in Options.Where(o => o.Key == c.GetType().Name || o.Key.StartsWith(c.GetType().Name + ".")))
            {
                var at = c.gameObject;
                if (option.Key.Contains('.'))
                {
                    var v = FieldValue(c, option.Key.Substring(option.Key.IndexOf('.') + 1));
                    at = (v as Component)?.gameObject ?? (GameObject)v;
                }
                foreach (var spec in option.Value.Select(x => x.Split(' ')))
                {
                    var type = c.GetType().GetMethod(spec[0]).GetParameters()[0].ParameterType;
                    var name = spec[0].Substring(2, spec[0].Length - 2 - "Changed".Length);
                    foreach (var ids in spec.Skip(1).Select(x => x.Split('|')))
                    {
                        var parent = at.transform;
                        UI.ToggleGroup group = null;
                        if (ids.Length > 1) parent = (group = (UI.ToggleGroup)Make(typeof(UI.ToggleGroup), name + "Group", at.transform, root, 1, false)).transform;
                        foreach (var id in ids)
                        {
                            var item = at.GetComponent(type) ?? (Component)Make(type, spec.Length > 2 || ids.Length > 1 ? name + id.TrimEnd('*') : name, parent, root, 1, false);
                            type.GetField("Id")?.SetValue(item, id.TrimEnd('*'));
                            var toggle = item.GetComponent<UI.Toggle>();
                            toggle.isOn = id.EndsWith("*");
                            toggle.group = group;
                            toggle.onValueChanged.AddPersistentListener(c, spec[0], item);
                        }
                    }
                }
            }
        }

        static bool IsObjectType(Type t) => typeof(Object).IsAssignableFrom(t) && !t.IsAbstract;

        static Object Make(Type t, string name, Component owner, GameObject root, int depth, bool share)
        {
            if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip) || t == typeof(Font) || t == typeof(Material) || t == typeof(Mesh) || t == typeof(TextAsset))
                return (Object)Activator.CreateInstance(t, t == typeof(Texture2D) ? new object[] { 1, 1 } : t == typeof(Material) ? new object[] { (Material)null } : new object[0]);
            if (share && typeof(Component).IsAssignableFrom(t) && t != typeof(Transform) && t != typeof(RectTransform) && root.GetComponent(t) is Component same)
                return same;
            if (share && sMade.TryGetValue(t, out var made)) return made;
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return null;
            var child = new GameObject(name);
            EngineLoop.Roots.Remove(child);
            var parent = ClearsOwnChildren.Contains(owner.GetType().Name) && owner.transform.mParent != null ? owner.transform.mParent : owner.transform;
            child.transform.mParent = parent;
            parent.mChildren.Add(child.transform);
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return child.transform;
            var comp = Add(child, t);
            if (t.Assembly != typeof(Object).Assembly && !sMade.ContainsKey(t)) sMade[t] = comp;
            foreach (var c in child.mComponents.ToArray()) Fill(c, root, depth + 1);
            return comp;
        }
    }
}
