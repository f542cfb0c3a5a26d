/*
 * Declares a UIPanelFunc subclass adding no members of its own.
 */
using UnityEngine;

public class UIDisable : UIPanelFunc
{
}
