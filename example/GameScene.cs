// The start's scene, built in code: what the editor's scene files held for the game's scripts. Scene 0 is the menu,
// scene 1 the game with the "hold the station" mission. Public and static so that the tests build the very same scene.
// GameScene.cs: the entry point, what the host sets up, and small makers; GameScene.Prefabs.cs: the prefabs and
// resources; GameScene.UI.cs: the menu, message boxes and the game's panels; GameScene.Game.cs: the two scenes.
// Art is a blank placeholder: empty sprites, materials, meshes and sounds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PathologicalGames;
using Object = UnityEngine.Object;

public static partial class GameScene
{
	public const int Seed = 1234;

	public static readonly string[] PoolNames = { "Ships", "Turrets", "Particles", "Projectiles", "AAUtility", "AAShips" };

	/// <summary>
	/// Starts afresh and opens the scene (0 menu, 1 game).
	/// </summary>
	public static void Start(int scene)
	{
		Engine.Reset();
		Application.dataPath = DataFolder();
		UnityEngine.Random.seed = Seed;
		Engine.Build(RegisterResources);
		Engine.RegisterScene(0, "Menu", BuildMenuScene);
		Engine.RegisterScene(1, "Game", BuildGameScene);
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// The texts a player sees: active, enabled Text components with some text, under an enabled canvas (and not
	/// faded out by a CanvasGroup at alpha 0, as the message boxes wait).
	/// </summary>
	public static IEnumerable<string> TextsOnScreen()
	{
		foreach (Text t in Object.FindObjectsOfType(typeof(Text)).Cast<Text>()) {
			if (!t.enabled || string.IsNullOrEmpty(t.text)) continue;
			Canvas c = t.GetComponentInParent<Canvas>();
			if (c == null || !c.enabled || FadedOut(t)) continue;
			yield return t.text;
		}
	}

	/// <summary>
	/// Ships in play (a Thing on an active object, not yet destroyed) per faction name.
	/// </summary>
	public static Dictionary<string, int> ShipsAlive()
	{
		var alive = new SortedDictionary<string, int>();
		foreach (Thing t in Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>()) {
			if (t.mechanics != null && t.mechanics.isDestroyed) continue;
			string f = t.faction.ToString();
			alive[f] = alive.TryGetValue(f, out int n) ? n + 1 : 1;
		}
		return new Dictionary<string, int>(alive);
	}

	// ---- what the host sets up ----

	/// <summary>
	/// The folder with weapons.csv and ships.csv: next to the binaries (the build copies them there), else src/
	/// found upwards from there.
	/// </summary>
	static string DataFolder()
	{
		string dir = AppContext.BaseDirectory.TrimEnd('/', '\\');
		if (File.Exists(Path.Combine(dir, "weapons.csv"))) return dir;
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent) {
			string src = Path.Combine(d.FullName, "src");
			if (File.Exists(Path.Combine(src, "weapons.csv"))) return src;
		}
		return dir;
	}

	public const int LayerBackground = 10;

	/// <summary>
	/// The pools the scripts spawn from, made afresh with each scene (the old instances went with the old scene).
	/// </summary>
	static void MakePools()
	{
		foreach (string p in PoolNames) PoolManager.Pools.Create(p);
	}

	// ---- makers ----

	/// <summary>
	/// A GameObject with the components, under parent (local position zero).
	/// </summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// Makes the hierarchy an asset: Instantiate copies it; it never wakes and Find never sees it.
	/// </summary>
	static GameObject Prefab(GameObject root)
	{
		return Engine.Prefab(root);
	}

	// Blank art.
	static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	static Sprite Sprite(string name)
	{
		Sprite s = UnityEngine.Sprite.Create(null, new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	static Mesh Mesh(string name, Vector3 size)
	{
		Mesh m = new Mesh();
		m.name = name;
		m.bounds = new Bounds(Vector3.zero, size);
		return m;
	}

	/// <summary>
	/// A drawn box of the size (a renderer with a blank mesh and material).
	/// </summary>
	static MeshRenderer Body(GameObject go, Vector3 size, Material material)
	{
		go.AddComponent<MeshFilter>().sharedMesh = Mesh(go.name, size);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = material;
		return r;
	}

	static SphereCollider Sphere(GameObject go, float radius)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		return c;
	}

	// ---- UI makers (screen-space overlay canvases: positions are screen pixels) ----

	static Canvas MakeCanvas(string name, int sortingOrder)
	{
		GameObject go = Make(name, null, typeof(RectTransform), typeof(Canvas));
		Canvas c = go.GetComponent<Canvas>();
		c.renderMode = RenderMode.ScreenSpaceOverlay;
		c.sortingOrder = sortingOrder;
		return c;
	}

	/// <summary>
	/// A UI element whose centre sits at (x, y) from its parent's bottom-left corner.
	/// </summary>
	static RectTransform UI(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
	{
		GameObject go = Make(name, parent, typeof(RectTransform));
		foreach (Type t in components) go.AddComponent(t);
		RectTransform rt = (RectTransform)go.transform;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.zero;
		rt.sizeDelta = new Vector2(w, h);
		rt.anchoredPosition = new Vector2(x, y);
		return rt;
	}

	/// <summary>
	/// A UI element covering its parent.
	/// </summary>
	static RectTransform Stretch(string name, Transform parent, params Type[] components)
	{
		GameObject go = Make(name, parent, typeof(RectTransform));
		foreach (Type t in components) go.AddComponent(t);
		RectTransform rt = (RectTransform)go.transform;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		rt.anchoredPosition = Vector2.zero;
		return rt;
	}

	static Image Img(string name, Transform parent, float x, float y, float w, float h, bool raycast = false)
	{
		Image i = UI(name, parent, x, y, w, h, typeof(Image)).GetComponent<Image>();
		i.sprite = Sprite(name);
		i.raycastTarget = raycast;
		return i;
	}

	static Text Label(string name, Transform parent, float x, float y, float w, float h, string text)
	{
		Text t = UI(name, parent, x, y, w, h, typeof(Text)).GetComponent<Text>();
		t.text = text;
		t.raycastTarget = false;
		return t;
	}

	/// <summary>
	/// A button with a label; onClick calls the action (a method of a scene object, kept by Instantiate as the
	/// Inspector's calls are).
	/// </summary>
	static UnityEngine.UI.Button MakeButton(string name, Transform parent, float x, float y, float w, float h, string label, UnityEngine.Events.UnityAction onClick)
	{
		Image bg = Img(name, parent, x, y, w, h, true);
		UnityEngine.UI.Button b = bg.gameObject.AddComponent<UnityEngine.UI.Button>();
		if (label != null) Label("Text", bg.transform, w / 2f, h / 2f, w, h, label);
		if (onClick != null) UnityEditor.Events.UnityEventTools.AddPersistentListener(b.onClick, onClick);
		return b;
	}

	/// <summary>
	/// An EventTrigger entry calling a method with no arguments (as the Inspector wires icons' hover and click).
	/// </summary>
	static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Events.UnityAction call)
	{
		EventTrigger et = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
		EventTrigger.Entry e = new EventTrigger.Entry();
		e.eventID = type;
		UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(e.callback, call);
		et.triggers.Add(e);
	}

	static void Hover(GameObject go, UnityEngine.Events.UnityAction enter, UnityEngine.Events.UnityAction exit, UnityEngine.Events.UnityAction click)
	{
		if (enter != null) Trigger(go, EventTriggerType.PointerEnter, enter);
		if (exit != null) Trigger(go, EventTriggerType.PointerExit, exit);
		if (click != null) Trigger(go, EventTriggerType.PointerClick, click);
	}
}
