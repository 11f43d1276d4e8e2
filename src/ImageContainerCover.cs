/*
 * Once at start, this rect is scaled uniformly by the larger of the two size ratios so that it
 * covers the container: a 100x50 rect in a 200x200 container becomes 400x200.
 */
using UnityEngine;

public class ImageContainerCover : MonoBehaviour {
    public RectTransform Container;

    void Start () {
        RectTransform tf = this.gameObject.GetComponent<RectTransform>();
        Vector2 delta = tf.sizeDelta;
        float xScale = Container.sizeDelta.x / delta.x;
        float yScale = Container.sizeDelta.y / delta.y;
        if ( xScale > yScale ) {
            tf.sizeDelta = new Vector2( xScale * delta.x, xScale * delta.y );
        } else {
            tf.sizeDelta = new Vector2( yScale * delta.x, yScale * delta.y );
        }
    }
}
