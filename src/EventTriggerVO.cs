/*
 * Plain data holder for an event trigger's type, title, description and items.
 */
using System.Collections;
using UnityEngine;

public class EventTriggerVO
{
    public string event_type;
    public string title;
    public string desc;
    public ArrayList items;
}
