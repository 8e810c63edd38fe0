/*
 * Turns named children of this object into border walls when it wakes, giving each a CNBBorder
 * tagged as a border with its side. Children are looked up by name in the dictionary from
 * GameUIUtils, so a missing name fails with a key error.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CNBGame
{
    public class CNBBorderController : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        
        CNBBorder Left;
        
        CNBBorder Top;
        
        CNBBorder Right;
        
        CNBBorder Bottom;
        
        CNBBorder topK;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);

            // AddComponent runs CNBBorder's Awake at once on an active object, which sets the
            // border layer; any layer set afterwards, as for Top, overrides it.
            Left = _allObjects["Left"].AddComponent<CNBBorder>();
            Left.GameObjectType = CNBGameObjectType.Border;
            Left.BorderType = CNBBorderType.Left;
            
            // LeftK and RightK get the same side as Left and Right, and the fields end up
            // referring to the K objects.
            Left = _allObjects["LeftK"].AddComponent<CNBBorder>();
            Left.GameObjectType = CNBGameObjectType.Border;
            Left.BorderType = CNBBorderType.Left;

            Top = _allObjects["Top"].AddComponent<CNBBorder>();
            Top.GameObjectType = CNBGameObjectType.Border;
            Top.BorderType = CNBBorderType.Top;
            Top.gameObject.layer = CNBGameController.CNBTopBorderLayer;
            
            topK = _allObjects["TopK"].AddComponent<CNBBorder>();
            topK.GameObjectType = CNBGameObjectType.Border;
            topK.BorderType = CNBBorderType.Top;
            topK.gameObject.layer = CNBGameController.CNBBorderLayer;
            
            
            Right = _allObjects["Right"].AddComponent<CNBBorder>();
            Right.GameObjectType = CNBGameObjectType.Border;
            Right.BorderType = CNBBorderType.Right;
            
            Right = _allObjects["RightK"].AddComponent<CNBBorder>();
            Right.GameObjectType = CNBGameObjectType.Border;
            Right.BorderType = CNBBorderType.Right;

            Bottom = _allObjects["Bottom"].AddComponent<CNBBorder>();
            Bottom.GameObjectType = CNBGameObjectType.Border;
            Bottom.BorderType = CNBBorderType.Bottom;

        }

    }
}
