/*
 * Declares a BaseObject subclass that adds no members.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialModeButton : BaseObject
{
}
