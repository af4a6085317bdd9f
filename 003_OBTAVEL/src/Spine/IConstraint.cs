/*
 * An updatable constraint that also exposes an Order value for update sequencing.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
