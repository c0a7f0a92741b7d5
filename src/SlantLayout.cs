/*
 * Configures an isometric 15 by 15 tile grid with 224 by 112 steps.
 */
using UnityEngine;

public class SlantLayout : MapLayout {
	public SlantLayout (Camera camera):base(camera) {
		var width = 224f;
		tileStepX.Set(width, 0, width * 0.5f);
		tileStepY.Set(width, 0, -width * 0.5f);
		
		_tilesCntX = 15;
		_tilesCntY = 15;
	}
}
