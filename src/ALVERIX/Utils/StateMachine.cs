/*
 * Small state machine: a StateManager subclass names itself as T, and SetState unsets the current
 * state, stores the new one, gives it the manager as Context, and then calls Set. States implement
 * Set and Unset as enter and exit hooks.
 */
namespace ALVERIX.Utils
{
    public class StateManager<T> where T : StateManager<T>
    {
        public State<T> CurrentState { get; private set; }
        
        public void SetState(State<T> state)
        {
            // On the first call there is no current state, so nothing is unset.
            CurrentState?.Unset();
            
            CurrentState = state;
            // Context is assigned before Set, so entry code can use it; the cast holds when the
            // subclass declares itself as T.
            state.SetContext((T)this);
            state.Set();
        }
    }
    
    public abstract class State<T> where T : StateManager<T>
    {
        public T Context { get; private set; }

        #region Public methods

        public void SetContext(T context)
        {
            Context = context;
        }
        
        public abstract void Set();

        public abstract void Unset();

        #endregion
    }
}
