using System;
using UnityEngine;

namespace IXBEROEngine
{
    public class SpriteTweenAlpha : MonoBehaviour
    {
        public float duration = 1f;

        private bool _playing;
        private float _elapsed;

        public void PlayForward()
        {
            _playing = true;
            _elapsed = 0f;
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            Color color = sprite.color;
            color.a = Math.Max(0f, 1f - _elapsed / duration);
            sprite.color = color;

            // Once transparent, the GameObject is hidden.
            if (_elapsed >= duration)
            {
                _playing = false;
                gameObject.SetActive(false);
            }
        }
    }
}
