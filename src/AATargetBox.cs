/*
 * Keeps a screen-space target box, a map icon and a height marker in step with the ship it sits
 * on. Start creates the UI box under the shared canvas, finds the core scripts, and builds three
 * GL lines that the height marker draws. Each frame, Update projects the ship's position to the
 * screen and moves the flotilla icon there, or hides it when the ship is behind the camera or
 * docked. Other scripts read the projected screenPoint through tbEnabled, isContainedWithin and
 * drawTargetBox, so their results are only as fresh as the last Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
public class AATargetBox : MonoBehaviour {

    ABLineMaker.TLLine YLine;  
    ABLineMaker.TLLine Cross1;  
    ABLineMaker.TLLine Cross2;  
    public Material lineMaterial;
    public Material glowLineMaterial;	

    [HideInInspector]
    public GameObject targetBox;
    public Vector3 screenPoint;
    Transform ctransform;
    float distanceFromCamera;
    public Transform canvas;
    
    RectTransform tbTransform;
    Image ebHPimage;
    Image ebHPimageFill;
    public List<GameObject> components = new List<GameObject>();

    Collider[] colliders;
    Camera mainCamera;
    public bool visible = true;
    [HideInInspector]
    public bool drawTB = true;
    [HideInInspector]
    public Color32 ColourDefault;
    /// <summary>
    /// Blue with alpha 100; Start passes it to setNaturalColour.
    /// </summary>
    Color32 ColourPlayer = new Color32(74,127,211,100);
    Renderer[] rndrs;
    Transform mcTransform;
    Vector3 shipSize;

    AACore aacore;
    Core bbcore;
    AAFlotilla aaflotilla;

    public Transform OrbitalParent;
    Rect rect;
    public bool onScreen;
    public bool isSelected;
    /// <summary>
    /// Fills every cached reference. The three lines must exist before setNaturalColour runs,
    /// because it colours them.
    /// </summary>
    void Start() {
        // setNaturalColour may have run Start already; the engine's own call then does nothing.
        if ((bool) ebHPimage)
            return;
        targetBox = (GameObject) Instantiate(Resources.Load("TargetBox") as GameObject);
        canvas = GameObject.Find("UITargetBoxes").transform;
        targetBox.transform.parent = canvas;
        aacore = GameObject.Find("_AACore").GetComponent<AACore>();
        bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
        aaflotilla = GetComponent<AAFlotilla>();
        colliders = GetComponentsInChildren<Collider>();
        rndrs = GetComponentsInChildren<Renderer>();
        tbTransform = targetBox.GetComponent<RectTransform>();
        ctransform = transform;
        mcTransform = Camera.main.transform;
        // Size of the bounds that SpaceCamUtils.FindBounds builds for the whole ship object.
        shipSize = SpaceCamUtils.FindBounds(gameObject).size;
        ebHPimage = targetBox.transform.FindChild("HPBar").GetComponent<Image>();
        ebHPimageFill = targetBox.transform.FindChild("HPBar").FindChild("BarFG").GetComponent<Image>();
        ebHPimage.active = false;
        ebHPimageFill.active = false;

        mainCamera = Camera.main;
        YLine = aacore.linemaker.createLineGL();
        Cross1 = aacore.linemaker.createLineGL();
        Cross2 = aacore.linemaker.createLineGL();
        setNaturalColour(ColourPlayer);
    }

    public void destroyHeightIndicator() {
        aacore.linemaker.removeLine(YLine);
        aacore.linemaker.removeLine(Cross1);
        aacore.linemaker.removeLine(Cross2);
    }
    /// <summary>
    /// The three lines are switched only when the value changes, but setting true always redraws
    /// them at the ship's current position.
    /// </summary>
    public bool showHeightIndicator {
        get { return YLine.active; }
        set {
            if (value != YLine.active) {
                YLine.active = value;
                Cross1.active = value;
                Cross2.active = value;
            }
            if (value)
                drawHeightIndicator();
        }
    }
    /// <summary>
    /// Draws a vertical line from the ship to the grid's height, with an X of two diagonals at its
    /// foot. For a ship at (10,20,30) over a grid at y 0, the line runs to (10,0,30) and Cross1
    /// runs from (5,0,25) to (15,0,35).
    /// </summary>
    public void drawHeightIndicator() {
        Vector3 pos = new Vector3(ctransform.position.x, ctransform.position.y, ctransform.position.z);
        Vector3 gridpos = new Vector3(ctransform.position.x, bbcore.ux.grid.transform.position.y, ctransform.position.z);
        float crosssize = 5f;
        YLine.SetPosition(0, pos);
        YLine.SetPosition(1, gridpos);
        Cross1.SetPosition(0, new Vector3(gridpos.x - crosssize, gridpos.y, gridpos.z - crosssize));
        Cross1.SetPosition(1, new Vector3(gridpos.x + crosssize, gridpos.y, gridpos.z + crosssize));
        Cross2.SetPosition(0, new Vector3(gridpos.x + crosssize, gridpos.y, gridpos.z - crosssize));
        Cross2.SetPosition(1, new Vector3(gridpos.x - crosssize, gridpos.y, gridpos.z + crosssize));
    }
    void Update() {
        if (!enabled)
            return;
        rect = SpaceCamUtils.GuiRectOf(mainCamera, components);
        // A z of zero or less means the point is behind the camera.
        screenPoint = mainCamera.WorldToScreenPoint(ctransform.position); // to camera viewport

        if (screenPoint.z > 0 && aaflotilla.state != AACore.FlotillaState.Docked) {
            // The icon sits 45 pixels above the ship's projected centre.
            aaflotilla.icon_instance.ctransform.position = new Vector3(screenPoint.x, screenPoint.y + 45);
            if (!aaflotilla.icon_instance.go.active)
                aaflotilla.icon_instance.go.active = true;
        } else
            if (aaflotilla.icon_instance.go.active)
                aaflotilla.icon_instance.go.active = false;
    }


    public bool isOnScreen() {

        return RendererIsVisible();
      
    }
    /// <summary>
    /// Shows the box only when asked to, when the ship is in front of the camera and when onScreen
    /// is set. Every other case hides it.
    /// </summary>
    public void tbEnabled(bool shallI) {
        if (shallI && screenPoint.z > 0 && onScreen) {
            uiTargetboxEnable(true);
        } else {
            uiTargetboxEnable(false);
        }
    }
    /// <summary>
    /// True when the projected point lies in the rectangle spanned by the two drag corners. The
    /// four checks cover each drag direction, so the corners may come in any order.
    /// </summary>
    public bool isContainedWithin(Vector2 startPos, Vector2 endPos) {
        if (screenPoint.x >= startPos.x && screenPoint.x <= endPos.x)
            if (screenPoint.y <= startPos.y && screenPoint.y >= endPos.y) {
                return true;
            }
        if (screenPoint.x <= startPos.x && screenPoint.x >= endPos.x)
            if (screenPoint.y >= startPos.y && screenPoint.y <= endPos.y) {
                return true;
            }
        if (screenPoint.x <= endPos.x && screenPoint.x >= startPos.x)
            if (screenPoint.y >= startPos.y && screenPoint.y <= endPos.y) {
                return true;
            }
        if (screenPoint.x <= startPos.x && screenPoint.x >= endPos.x)
            if (screenPoint.y >= endPos.y && screenPoint.y <= startPos.y) {
                return true;
            }
        return false;
    }
    /// <summary>
    /// Makes sure Start has run, then takes the faction colour from the core. The height lines get
    /// that colour at alpha 30 so they stay faint.
    /// </summary>
    public void setNaturalColour(Color32 myColour) {
        if (!(bool) ebHPimage)
            Start();
        ColourDefault = aacore.getColour(aaflotilla.faction);
        Color32 newcol = new Color32(ColourDefault.r, ColourDefault.g, ColourDefault.b, 30);
        YLine.SetColor(newcol);
        Cross1.SetColor(newcol);
        Cross2.SetColor(newcol);
        newcol = new Color32(ColourDefault.r, ColourDefault.g, ColourDefault.b, (byte) 00);

    }
    /// <summary>
    /// Centres the box on the ship, with each side at least 25 pixels. A rect 10 by 80 gives a 25
    /// by 80 box. If either side reaches 60000, the box keeps its last position and size.
    /// </summary>
    public void drawTargetBox() {
        float maxSize = 60000f;
        if (rect.width < maxSize && rect.height < maxSize) {
            tbTransform.position = new Vector3(screenPoint.x, screenPoint.y);
            tbTransform.sizeDelta = new Vector2(Mathf.Clamp(rect.width, 25, maxSize), Mathf.Clamp(rect.height, 25, maxSize));
        }
    }
    public void uiTargetboxEnable(bool shallI) {
    }
    /// <summary>
    /// Reads only the Renderer on this object, not those on its children.
    /// </summary>
    public bool RendererIsVisible() {
        return GetComponent<Renderer>().isVisible;
    }
}
