// Stand-in for the Unity engine: the UI parts that the scripts touch, and the button's click.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private System.Action listeners;

        public void AddListener(System.Action call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Image image;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        /// <summary>
        /// A pointer's click: reaches the listeners only while the button is enabled and shown; what they throw is logged.
        /// </summary>
        public bool Click()
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            try
            {
                onClick.Invoke();
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
            return true;
        }
    }
}
