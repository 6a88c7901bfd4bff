/*
 * One-method contract for objects that ServiceUpdater calls Update on each time its own Update
 * runs.
 */
namespace PriveTec {
    public interface IUpdatable {
		void Update ();
    }
}
