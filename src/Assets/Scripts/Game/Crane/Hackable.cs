/*
 * Abstract base for hackable objects: by default it is available, does nothing on GUI invoke or
 * dismiss, and allows cancel-by-click unless a subclass clears the flag.
 */
using Assets.Scripts.Triggers;

namespace Assets.Scripts.Game.Crane
{
    public abstract class Hackable : GameBaseBehaviour
    {
        protected bool cancelByClick = true;

        public bool CancelByClick
        {
            get { return cancelByClick; }
        }

        public virtual bool IsAvailable()
        {
            return true;
        }

        public virtual void InvokeGUI(TriggerableHackingProxy hackingProxy)
        {
        }

        public virtual void DismissGUI()
        {
        }
    }
}
