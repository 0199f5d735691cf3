using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// The carrier window: one row per wing leader, listing its wing and whether it is docked.
/// </summary>
public class CoreCarrier : MonoBehaviour {
	Core core;
	
	private Carrier _selectedCarrier;
	public GameObject _selectedWingLeader;
	
	public Sprite iconDocked;
	public Sprite iconLaunched;
	
	public GameObject WingGrid;
	public GameObject SparesGrid;
	
	public GameObject WingRow; //Prefab
	
	private UIWingRow _selectedRow;
	
	public UIFader fader;
	// Use this for initialization
	void Start () {
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
	}
	List<UIWingRow> WingRows  = new List<UIWingRow>();
	
	/// <summary>
	/// Empties each row's grid before destroying it.
	/// </summary>
	void clearWingRows()
	{
		foreach(UIWingRow wr in WingRows)
		{
			wr.removeAll();
			Destroy(wr.gameObject);
		}
		WingRows.Clear();
	}
	
	public void closeWindow()
	{
		fader.visible_fade = false;
	}
	public void openWindow()
	{
		fader.visible_fade = true;
	}
	
	public void selectRow(UIWingRow nwr)
	{
		foreach(UIWingRow wr in WingRows)
		{
			if(wr != nwr) wr.selected(false);
		}
		
		_selectedWingLeader = nwr.wingleader;
		_selectedRow = nwr;
	}
	public void selectRow(GameObject wl)
	{
		foreach(UIWingRow wr in WingRows)
		{
			if(wr.wingleader == wl)
			{
				wr.selected(true);
				_selectedRow = wr;
			}
			else wr.selected(false);
		}
		
		_selectedWingLeader = wl;
	}
	
	public void updateCarrier(Carrier aCarrier)
	{
		// Rebuilds every row from scratch and drops the selection, since old rows are destroyed.
		_selectedRow = null;
		clearWingRows();
		_selectedCarrier = aCarrier;
		
		foreach(GameObject go in aCarrier.wingLeaders)
		{
			GameObject neww = Instantiate(WingRow) as GameObject;
			UIWingRow nwr = neww.GetComponent<UIWingRow>();
			WingRows.Add(nwr);
			
			nwr.wingleader = go;

			nwr.addToGrid(core.things[go]._carrierIcon);
			
			foreach(GameObject go2 in core.things[go].formation.wing)
			{
				nwr.addToGrid(core.things[go2]._carrierIcon);
			}
			
			
			if(core.things[go].movement.shipState == Move.ShipState.Docked)
			{
				nwr.wrStatus.sprite = iconDocked;
			}
			else
			{
				nwr.wrStatus.sprite = iconLaunched;
			}
			// Rows are placed under WingGrid only after they are filled.
			neww.transform.parent = WingGrid.transform;
		}
	}
	
	public void dock()
	{
		// Nothing happens until a row has been selected.
		if(_selectedRow == null) return;
		_selectedRow.wrStatus.sprite = iconDocked;
			_selectedCarrier.dock(_selectedWingLeader);
	}
	
	public void launch()
	{
		if(_selectedRow == null) return;
		_selectedRow.wrStatus.sprite = iconLaunched;
		_selectedCarrier.launch(core.things[_selectedWingLeader].flotillaWing);
	}
	
	public void dockAll()
	{
		foreach(GameObject go in _selectedCarrier.wingLeaders)
		{
			_selectedCarrier.dock(go);
		}
		foreach(UIWingRow wr in WingRows)
		{
			wr.wrStatus.sprite = iconDocked;
		}
	}
	
	public void launchAll()
	{
		_selectedCarrier.launchAll();
		foreach(GameObject go in _selectedCarrier.wingLeaders)
		{
            foreach (UIWingRow wr in WingRows)
            {
                wr.wrStatus.sprite = iconLaunched;
            }
		}
	}
}
