/*
 * Takes a split effect from the TrashMan pool at the given position, parents it under this
 * launcher and starts it at the brick's size.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBBrickSplitLauncher : MonoSingleton<CNBBrickSplitLauncher>
    {
        public void LaunchBrickSplitEffect(Vector3 position,int size)
        {
            GameObject whiteBlackSplitEffect = TrashMan.spawn(CNBGameViewConst.BrickSplitWhiteEffect, position);
            whiteBlackSplitEffect.transform.SetParent(this.transform,false);
            whiteBlackSplitEffect.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size);
        }
    }
}
