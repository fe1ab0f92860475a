/*
 * Rescales its object so that its bounds width becomes XMaxSize percent of the screen width. It
 * does this in Awake and again every physics step unless calulateStartOnly is set, and
 * scaleDownOnly leaves narrower objects unchanged.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {

    public bool scaleDownOnly;
    public bool calulateStartOnly;
    public float XMaxSize = 10;
    
    void Awake()
    {
        Calculate();
    }
    
    void FixedUpdate()
    {
        if (!calulateStartOnly)
        {
            Calculate();
        }
    }
    
    public void Calculate()
    {
        Rect objectRect = PreviewScreenUtil.getObjectBounds(gameObject);
        float maxWidth = Screen.width / 100f * XMaxSize;
        if( objectRect.width < maxWidth && scaleDownOnly)
        {
            return ;
        }
        
        float scaleFactor = maxWidth / objectRect.width;
        
        transform.localScale *= scaleFactor;
    }
}
