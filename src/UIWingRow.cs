/*
 * Keeps one row of fleet icons in a grid and tracks whether the row is selected. Adding an icon
 * reparents it under wrGrid, records it in icons, links it back through its UIFleetIcon and shows
 * it; removing reverses each step, parenting it to canvas and hiding it. Selecting turns on the
 * highlight image and reports the row to Core's carrier object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIWingRow : MonoBehaviour {
    private Core core;

    public Transform canvas;
    public Transform wrGrid;
    public Image wrStatus;
    public Image selImage;
    
    private bool sel;

    public GameObject wingleader;

    private List<GameObject> icons = new List<GameObject>();

    // Use this for initialization
    void Start () {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        selImage = GetComponent<Image>();
	}
    // Yeah turning it off and on seems to prevent Unity from saying there's no GO attached
    public void selected (bool amI) {
        if (core == null) {
            Start();
        }
        sel = amI;
        selImage.enabled = amI;
        if (amI) {
            core.carrier.selectRow(this);
        }
    }

    public void addToGrid(GameObject icon) {
        icon.transform.parent = wrGrid.transform;
        icons.Add(icon);
        icon.GetComponent<UIFleetIcon>().parentWingRow = this;
        icon.SetActive(true);
    }

    public void removeFromGrid(GameObject icon) {
        if (icon == null) {
            return;
        }
        icon.transform.parent = canvas;
        icons.Remove(icon);
        icon.GetComponent<UIFleetIcon>().parentWingRow = null;
        icon.SetActive(false);
    }

    public void removeAll() {
        // Iterates over a copy, because removeFromGrid removes from icons and changing a list
        // while enumerating it throws.
        GameObject[] icons = this.icons.ToArray();
        foreach (GameObject icon in icons) {
            removeFromGrid(icon);
        }
    }

    public void setStatusSprite(Sprite image) {
        wrStatus.sprite = image;
    }
}
