/*
 * Fades a UI Image out after a delay and destroys the object once alpha reaches zero; SetFade sets
 * the delay and the fade length.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemParticle_CS : MonoBehaviour
{

	public Image sprite;
	private float counter;
    private float fadeStart;
    private float fadeStep;

    void Update ()
    {
        counter += Time.deltaTime;

        // Nothing happens until the elapsed time passes fadeStart.
        if(counter > fadeStart)
        {
            if(sprite.color.a > 0)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - (fadeStep * Time.deltaTime));
                
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
                
	}
    public void SetFade(float fadeStartRec, float fadeLenghtRec)
    {
        fadeStart = fadeStartRec;
        // fadeStep is alpha lost per second: a 0.5 s length gives 2, so full alpha fades out in
        // half a second.
        fadeStep = 1 / fadeLenghtRec;
    }
}
