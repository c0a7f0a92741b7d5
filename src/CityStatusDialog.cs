/*
 * Builds a three-tab city status page. On Awake, in play mode only, it instantiates resource, tax
 * and buff panels from prefabs and registers each with TopTabPanel under a key and a localised
 * title. The properties expose those instances, Open and Close do nothing, and Data simply stores
 * an object.
 */
using System;
using UnityEngine;
public class CityStatusDialog : MonoBehaviour, IUIPage
{
	// Events
	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	
	private void Awake()
	{
		// Outside play mode no panels are created, so the three properties return null.
		if (!Application.isPlaying) return;
		_resources = Instantiate(ResourcesPrefab) as ResourceDetail;
		_taxes = Instantiate(TaxesPrefab) as FortressOverview;
		_buffs = Instantiate(BuffsPrefab) as BuffinfoSwapPanel;
		TopTabPanel.AddPage("Resources", PrivetorUtilities.DI18n.T("dialogs.title.resource"), _resources.gameObject);
		TopTabPanel.AddPage("Taxes", PrivetorUtilities.DI18n.T("dialogs.title.taxes"), _taxes.gameObject);
		TopTabPanel.AddPage("Buffs", PrivetorUtilities.DI18n.T("dialogs.title.buff"), _buffs.gameObject);
	}

	//Properties
	public ResourceDetail Resources
	{
		get {return _resources;}
	}

	public FortressOverview Taxes
	{
		get{return _taxes;}
	}
	public BuffinfoSwapPanel Buffs
	{
		get{return _buffs;}
	}

	
	//fields
	public TabPanel TopTabPanel;
	public ResourceDetail ResourcesPrefab;
	public FortressOverview TaxesPrefab;
	public BuffinfoSwapPanel BuffsPrefab;
	
	private ResourceDetail _resources;
	private FortressOverview _taxes;
	private BuffinfoSwapPanel _buffs;
    private object data;

    public object Data
    {
        get { return data; }
        set { data = value; }
    }

    public void Open()
    {
    }

    public void Close()
    {
    }

}
