/*
 * Declares one parameterless Update method for updatable types to implement.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
