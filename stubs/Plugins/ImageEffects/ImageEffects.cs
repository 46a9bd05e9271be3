// Stand-in for Unity's image effects package: DepthOfField34 and SSAOEffect, camera effects that the
// game's quality levels switch on and off. Nothing is rendered.
using UnityEngine;

public class DepthOfField34 : MonoBehaviour
{
}

public class SSAOEffect : MonoBehaviour
{
}
