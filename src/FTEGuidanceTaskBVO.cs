/// <summary>
/// Three-step sequence: intro text, then a trigger on chestDetailsUseButton once
/// dialogOpeningComplete arrives, with openBeginnerChest as init notification, then an outro.
/// </summary>
public class FTEGuidanceTaskBVO : FTEGuidanceTaskVO
{
	public FTEGuidanceTaskBVO()
	{
		AddStep("beginner-chest-intro", null, null, null, null, null, "3005010", null);
		AddStep(null, new GuidanceHighlightedObjectVO("chestDetailsUseButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
		        															  "dialogOpeningComplete", null, "openBeginnerChest", null, "3005020", null);
		// The only step here with a finish notification, dialogSystem_showMask.
		AddStep("beginner-chest-outro", null, null, null, null, null, "3005030", "dialogSystem_showMask");
	}
}
