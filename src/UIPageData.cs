/*
 * Holds a page's id, title and content object, all fixed at construction with no setters.
 */
using UnityEngine;

public class UIPageData {
	private string id;
	private string title;
	private GameObject content;
	
	public UIPageData( string id, string title, GameObject content) {
		this.id = id;
		this.title = title;
		this.content = content;
	}
	
	public string ID {
		get {
			return id;
		}
	}
	
	public string Title {
		get {
			return title;
		}
	}
	
	public GameObject Content {
		get {
			return content;
		}
	}
}
