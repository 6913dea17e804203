/*
 * Expands this object and fades its Shape outline over length seconds, then removes it.
 */
using UnityEngine;

namespace Shapes2D
{
    public class TapEffect : MonoBehaviour
    {
        public float speed = 1;
        public float length = 1.5f;
        private float timer;
        private Shape shape;

        void Start()
        {
            shape = GetComponent<Shape>();
        }

        // Update is called once per frame
        void Update()
        {
            transform.localScale += new Vector3(speed * Time.deltaTime, speed * Time.deltaTime);
            var c = shape.settings.outlineColor;
            // Alpha falls linearly, so with length 1.5 it is 0.5 at 0.75 s.
            c.a = 1 - timer /length;
            shape.settings.outlineColor = c;
            shape.settings.outlineSize -= Time.deltaTime;
            timer += Time.deltaTime;
            // Deactivating stops further Update calls, so the delayed Destroy is requested only
            // once.
            if(timer > length)
            {
                gameObject.SetActive(false);
                Destroy(gameObject, 1);
            }
        }
    }
}
