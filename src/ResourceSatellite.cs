/*
 * Base for non-weapon satellites that sizes an optional range indicator to the radius of its
 * AreaOfEffect and hides it at start. Scaling sets x and z to area.Range and leaves y at 1.
 * Without an AreaOfEffect, the indicator is left untouched.
 */
using UnityEngine;


public class ResourceSatellite : Satellite
{
    [SerializeField]
    private GameObject rangeIndicator;
    private SimpleSprite rangeSprite;

    protected void Start()
    {
        base.Start();

        AreaOfEffect area = GetComponent<AreaOfEffect>();
        if (area)
        {
            if (rangeIndicator)
            {
                rangeIndicator.transform.localScale = new Vector3(area.Range, 1f, area.Range);
                rangeSprite = rangeIndicator.GetComponent<SimpleSprite>();
                AssertUtility.IsValid(rangeSprite, gameObject, "rangeSprite");
            }

            ShowRange(false);
        }
    }

    private void ShowRange(bool rangeVisible)
    {
        if (rangeIndicator)
        {
            if (rangeVisible)
            {
                rangeIndicator.active = true;
            }
            else
            {
                rangeIndicator.active = false;
            }
        }
    }
}
