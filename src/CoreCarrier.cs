/*
 * Drives the carrier window: updateCarrier rebuilds one UI row per wing leader of a carrier,
 * holding icons for the leader and its wingmates plus a docked or launched status sprite. Either
 * selectRow overload sets the row and wing leader that dock and launch act on. The bulk dockAll
 * and launchAll act on whichever carrier the last updateCarrier call chose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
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
	/// Each row empties its grid before its GameObject is destroyed, and the list is cleared so
	/// later selection loops skip destroyed rows.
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
	
	/// <summary>
	/// This overload only deselects the other rows and leaves the chosen row's own highlight
	/// unchanged, whereas the GameObject overload also highlights the match.
	/// </summary>
	public void selectRow(UIWingRow row)
	{
		foreach(UIWingRow wr in WingRows)
		{
			if(wr != row) wr.selected(false);
		}
		
		_selectedWingLeader = row.wingleader;
		_selectedRow = row;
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
		// The selection is reset before rebuilding because the old row objects are destroyed.
		_selectedRow = null;
		clearWingRows();
		_selectedCarrier = aCarrier;
		
		foreach(GameObject wingLeader in aCarrier.wingLeaders)
		{
			GameObject rowObject = Instantiate(WingRow) as GameObject;
			UIWingRow row = rowObject.GetComponent<UIWingRow>();
			WingRows.Add(row);
			
			row.wingleader = wingLeader;

			row.addToGrid(core.things[wingLeader]._carrierIcon);
			
			foreach(GameObject wingmate in core.things[wingLeader].formation.wing)
			{
				row.addToGrid(core.things[wingmate]._carrierIcon);
			}
			
			
			if(core.things[wingLeader].movement.shipState == Move.ShipState.Docked)
			{
				row.wrStatus.sprite = iconDocked;
			}
			else
			{
				row.wrStatus.sprite = iconLaunched;
			}
			rowObject.transform.parent = WingGrid.transform;
		}
	}
	
	public void dock()
	{
		if(_selectedRow == null) return;
		_selectedRow.wrStatus.sprite = iconDocked;
			_selectedCarrier.dock(_selectedWingLeader);
	}
	
	public void launch()
	{
		if(_selectedRow == null) return;
		_selectedRow.wrStatus.sprite = iconLaunched;
		// Launching passes the wing leader's flotillaWing, whereas dock passes the wing leader
		// itself.
		_selectedCarrier.launch(core.things[_selectedWingLeader].flotillaWing);
	}
	
	public void dockAll()
	{
		foreach(GameObject wingLeader in _selectedCarrier.wingLeaders)
		{
			_selectedCarrier.dock(wingLeader);
		}
		foreach(UIWingRow wr in WingRows)
		{
			wr.wrStatus.sprite = iconDocked;
		}
	}
	
	public void launchAll()
	{
		_selectedCarrier.launchAll();
		foreach(GameObject wingLeader in _selectedCarrier.wingLeaders)
		{
            foreach (UIWingRow wr in WingRows)
            {
                wr.wrStatus.sprite = iconLaunched;
            }
		}
	}
}
