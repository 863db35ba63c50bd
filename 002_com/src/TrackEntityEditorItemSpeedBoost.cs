/*
 * Editor item holding only the id of a speed boost.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class TrackEntityEditorItemSpeedBoost : TrackEntityEditorBase
{
    [SerializeField]
    private string speedBoostId;
}
