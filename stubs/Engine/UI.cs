// Stand-in for the game engine's UI and events: Text, Image and Button keep their state (no
// drawing); a Button's onClick runs its listeners when the host clicks it.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class TextGenerator
    {
        internal Text owner;
        /// <summary>No layout is done: every character counts as visible.</summary>
        public int characterCountVisible { get { return owner.text == null ? 0 : owner.text.Length; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextGenerator cachedTextGenerator { get { return new TextGenerator { owner = this }; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
        public Image image { get { return GetComponent<Image>(); } }
    }
}
