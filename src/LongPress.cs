/*
 * Raises OnLongPress when a pointer is released over this object more than 0.9 seconds after it
 * went down there. Leaving the object, or releasing, resets the start time to the maximum, so a
 * release without a new press gives a negative span that never fires.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;


    public class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

        public UnityEvent OnLongPress;

        private DateTime _start = DateTime.MaxValue;
        private const float LONGPRESSTIME = 0.9f;
        private static readonly TimeSpan LONGPRESSSPAN = new TimeSpan(0, 0, 0, 0, (int)(LONGPRESSTIME * 1000));

        public void OnPointerDown(PointerEventData eventData) {
            _start = DateTime.Now;
        }

        public void OnPointerUp(PointerEventData eventData) {
            TimeSpan timeSpan = DateTime.Now - _start;
            if(timeSpan > LONGPRESSSPAN) {
                if(OnLongPress != null) { OnLongPress.Invoke(); }
            }
            _start = DateTime.MaxValue;
        }

        public void OnPointerExit(PointerEventData eventData) {
            _start = DateTime.MaxValue;
        }
    }
