/*
 * Copies the values of an Adjust SDK attribution object into a class that Unity can serialize,
 * with one public string field for each copied value.
 */
using System;
using com.adjust.sdk;
using UnityEngine;

[Serializable]
public class GarvotroAdjustAttribution
{
    [SerializeField]
    public string trackerToken = "";

    [SerializeField]
    public string adgroup = "";

    [SerializeField]
    public string creative = "";

    [SerializeField]
    public string adid = "";

    [SerializeField]
    public string clickLabel = "";

    [SerializeField]
    public string network = "";

    [SerializeField]
    public string trackerName = "";

    /// <summary>
    /// Each field takes the source value as it is, so the empty-string defaults are replaced even
    /// by null values; a null argument throws NullReferenceException.
    /// </summary>
    public GarvotroAdjustAttribution(AdjustAttribution attribution)
    {
        trackerToken = attribution.trackerToken;
        adgroup = attribution.adgroup;
        creative = attribution.creative;
        adid = attribution.adid;
        clickLabel = attribution.clickLabel;
        network = attribution.network;
        trackerName = attribution.trackerName;
    }
}
