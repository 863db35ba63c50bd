/*
 * Editor item holding only the id of a weapon box.
 */
using UnityEngine;

public class TrackEntityEditorItemWeaponBox : TrackEntityEditorBase {
    [SerializeField]
    private string weaponBoxId;
}
