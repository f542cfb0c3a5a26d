// Stand-in for NGUI's UIAtlas: the component that holds a sprite atlas. The project's atlases carry no art,
// so it is only something a UISprite can point at.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
