/*
 * Extends IUpdatable with a read-only integer Order property.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
