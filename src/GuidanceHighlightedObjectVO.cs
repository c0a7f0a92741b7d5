using UnityEngine;

/***
  *A class for initialising the object to be highlighted by the yellow arrow
  ***/
public class GuidanceHighlightedObjectVO {
	//initialiser
    public GuidanceHighlightedObjectVO(string id, HighlightType type = HighlightType.TRIGGER, ArrowOrientationSetting arrowOrientation = ArrowOrientationSetting.UP) { 
        this.id = id;
        this.type = type;
        this.arrowOrientation = arrowOrientation;
    }   

    //enum for which method the highlight will return an object from
	public enum HighlightType {
        /// <summary>
        /// Sets which lookup the highlighted object is taken from: trigger, focus or either.
        /// </summary>
        TRIGGER, FOCUS, ANY
    }

	//enum for the arrow orientation
    public enum ArrowOrientationSetting {
        UP, DOWN, NONE
    }

    private string id;
    public string ID { 
        get {
            return id;
        }   
    } 

    /// <summary>
    /// Target is the only mutable member and is filled in after construction with the resolved
    /// object.
    /// </summary>
    public object Target;

    private HighlightType type;
    public HighlightType Type { 
        get {
            return type;
        }   
    }

    private ArrowOrientationSetting arrowOrientation;
    public ArrowOrientationSetting ArrowOrientation { 
        get {
            return arrowOrientation;
        }   
    }
}
