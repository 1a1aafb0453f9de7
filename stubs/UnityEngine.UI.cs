// Stand-in for Unity's UI package (UnityEngine.UI): buttons, images and raw images keep their
// state so that a reader sees it. Not Unity's code.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : MonoBehaviour { public Sprite sprite; }

    public class RawImage : MonoBehaviour { public Texture texture; }
}
