/*
 * Lets the player drag a target object with the mouse: a left press inside this object's rectangle
 * starts the drag, release ends it, and meanwhile the target follows the pointer. isMouseDrag and
 * offset carry the drag across frames, and SetTarget must run before a press is caught, since the
 * press reads Target.
 */
using UnityEngine;
using UniverseLib.Input;

namespace UnityGameUI
{
    public class DragAndDrog : MonoBehaviour
    {
        public bool isMouseDrag = false;
        public GameObject Target { get; private set; }

        public float WindowSizeFactor = 1f;
        private Vector3 offset;

        public void Start()
        {

        }

        public void Update()
        {
            GameObjectDragAndDrog();
        }

        public void SetTarget(GameObject game)
        {
            Target = game;
        }


        void GameObjectDragAndDrog()
        {
            Vector3 MousePosition = InputManager.MousePosition;
            if (InputManager.GetMouseButtonDown(0))
            {
                Vector2 size = gameObject.GetComponent<RectTransform>().rect.size;
                // The hit area is centred on this object's position, its half-size scaled by
                // WindowSizeFactor; with width 200, factor 1 and x 500, pointer x must lie
                // strictly between 400 and 600.
                if (MousePosition.x < gameObject.transform.position.x + size.x * WindowSizeFactor / 2 &&
                    MousePosition.x > gameObject.transform.position.x - size.x * WindowSizeFactor / 2)
                {
                    if (MousePosition.y < gameObject.transform.position.y + size.y * WindowSizeFactor / 2 &&
                        MousePosition.y > gameObject.transform.position.y - size.y * WindowSizeFactor / 2)
                    {
                        isMouseDrag = true;
                        // Keeping the gap to the pointer stops the target from jumping onto it.
                        offset = Target.transform.position - MousePosition;

                    }
                }
            }

            if (InputManager.GetMouseButtonUp(0))
            {
                isMouseDrag = false;
            }

            if (isMouseDrag)
            {
                // Only x and y are summed, so the new position has z 0.
                Vector3 currentPosition = new Vector2(MousePosition.x, MousePosition.y) + new Vector2(offset.x, offset.y);
                Target.transform.position = currentPosition;
            }
        }
    }
}
