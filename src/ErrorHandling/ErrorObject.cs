/*
 * An error that offers both a full message and a brief one.
 */
namespace ErrorHandling {
	public interface ErrorObject {
		string ErrorMessage {get;}
		string BriefMessage {get;}
	}
}
