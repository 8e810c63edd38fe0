using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    /// <summary>
    /// Pooled bullet. It rises at a constant speed, eases sideways to its lane, and goes back to
    /// the pool on its first collision.
    /// </summary>
    public class CNBBullet : CNBGameBaseObject
    {
        private Dictionary<string, GameObject> _allObjects;
        private Transform _transform;
        private bool isInStore;
        private float storeParam = 8f;
        
        
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            
            gameObject.layer = CNBGameController.CNBBulletLayer;
            
            GameObjectType = CNBGameObjectType.Bullet;

            _transform = transform;
        }


        public void ChangeSkin(Sprite sprite)
        {
            _allObjects["Image"].GetComponent<Image>().sprite = sprite;
        }
        
        public void Launch(float distance)
        {
            GetComponent<Rigidbody2D>().velocity=new Vector2(0,CNBGameDataSetting.BulletMoveUpSpeed);
            // The sideways tween runs on fixed update so it stays in step with the rigidbody's
            // upward motion.
            transform.DOLocalMoveX(transform.localPosition.x + distance,CNBGameDataSetting.BulletMoveXTime).SetEase(Ease.InQuad).SetUpdate(UpdateType.Fixed);
            
        }
        
        private void OnCollisionEnter2D(Collision2D other)
        {
            // Any collision returns it to the pool, whatever it hit. The sideways tween stops
            // with it, so it cannot move the bullet after the pool hands it out again.
            transform.DOKill();
            TrashMan.despawn(gameObject);
        }
        
    }
}
