/*
 * Lists the user interface sound cues, from button presses to objective updates and progress
 * counter start and stop.
 */
namespace Sticky.Utils {
	public enum UIAudioType {
		ButtonGeneric,
		ButtonConfirm,
		ButtonCancel,
		ButtonClaim,
		SwipeSelect,
		ObjectiveUpdated,
		ObjectiveCompleted,
		Error,
		OutfitBoughtGeneric,
		SquadBoughtGeneric,
		ElementSlide,
		ProgressCounterStart,
		ProgressCounterStop
	}
}
