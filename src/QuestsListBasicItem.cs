/*
 * Base list row for a TableView. It implements IListItem by exposing a label, the bound data,
 * visibility, an index and position, and sizes measured from its widgets. Its check and edit-mode
 * members do nothing, and IsChecked always answers false.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class QuestsListBasicItem : UIDragPanelContents, IListItem
{
    public UILabel LabelField;

    public UISprite arrow;

    protected System.Object data;

    private TableView tableView;

    [SerializeField]
    private float height;

    [SerializeField]
    protected string type;

    public event System.EventHandler<ListItem.ItemEventArgs> checkHandler;

    public string Label
    {
        get
        {
            return LabelField.text;
        }
        set
        {
            LabelField.text = value;
        }
    }

    /// <summary>
    /// Setting data also writes its ToString into the label, so a null value throws; subclasses
    /// override this to show something else.
    /// </summary>
    public virtual System.Object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            Label = value.ToString();
        }
    }

    public bool Visible 
    {
        get
        {
            // Visible reflects only this object's own active flag, not whether a parent is
            // inactive.
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public int ItemIndex { get; set; }   

    public ListContent listContent { get; set; }

    public TableView TableView 
    {
        get 
        {
            return tableView;
        }
        set
        {
            tableView = value;
        }
    }

    public float Width
    {
        get
        {
            // Measured from the widget bounds under this transform on every read, so the size
            // follows the current widgets rather than the serialized height field.
            return NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, gameObject.transform, true).size.x;
        }
    }

    public float Height
    {
        get
        {
            return NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, gameObject.transform, true).size.y;
        }
    }

    public Vector3 Position
    {
        get
        {
            return transform.localPosition;
        }
        set
        {
            transform.localPosition = value;
        }
    }

    public string Type
    {
        get { return type; }
    }

    public bool IsChecked()
    {
        return false;
    }

    public void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
    {
       
    }

    public void EnterEditMod(bool needAnimation = true)
    {
        
    }

    public void QuitEditMod(bool needAnimation = true)
    {
        
    }

    public void OnCheck(bool isChecked)
    {
    }
}
