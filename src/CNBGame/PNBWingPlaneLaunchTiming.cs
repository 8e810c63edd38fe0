/*
 * Fires bullets from two wing planes on per-plane timers, only while the game status is Gaming.
 * Each time the object is enabled it loads both sides' planes from the wing plane manager, reads
 * one shared plane id, and calls LaunchSwitch; the controller's status-change event calls
 * LaunchSwitch again on every transition. LaunchSwitch stops the running firing coroutine, then
 * either resets bullet effects or sets the wait fields and starts the coroutine for that id. The
 * coroutines read _curPlaneId and the wait fields, which are set just before each coroutine
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using CNBGame;
using FennoTro;
using DG.Tweening;
using UnityEngine;

namespace CNBGame
{
    public class PNBWingPlaneLaunchTiming : MonoBehaviour
    {
        [SerializeField]private PNBGameWingPlane _leftWingPlane;

        [SerializeField]private PNBGameWingPlane _rightWingPlane;

        /// <summary>
        /// Id from GetSameWingPlaneId; it picks the case in LaunchSwitch and is passed to every
        /// LaunchBullet call. An id outside 1–7 starts no coroutine, so nothing fires.
        /// </summary>
        private int _curPlaneId;

        /// <summary>
        /// Kept so LaunchSwitch can stop the previous loop before starting another; without this,
        /// two loops could fire at once.
        /// </summary>
        private Coroutine _launchCoroutine;

        /// <summary>
        /// Wait between one side's shot and the other's. One cached WaitForSeconds is yielded
        /// repeatedly instead of allocating a new one per shot.
        /// </summary>
        private WaitForSeconds _launchBulletInterval;

        /// <summary>
        /// Used only by WingPlane5, as the gap between a side's effect and its shot.
        /// </summary>
        private WaitForSeconds _launchBullet5Interval;

        /// <summary>
        /// Shake strength for the looping DOShakeScale tweens in WingPlane1 and WingPlane7.
        /// </summary>
        private readonly Vector3 _wingPlane1Scale = new Vector3(0.2f, 0.2f, 0.2f);

        private float _launchBulletIntervalNum;
        
        private void OnEnable()
        {
            // Runs on every re-activation, so the plane choice is re-read and firing matches the
            // current status.
            ResetWingPlane();
        }

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so the handler stays hooked while the
            // object is disabled; the activeSelf check in LaunchSwitch covers events that arrive
            // then.
            MonoSingleton<CNBGameController>.Instance.OnGameStatusChange += OnGameStatusChange;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBGameController>.Instance.OnGameStatusChange -= OnGameStatusChange;
        }

        private void OnGameStatusChange(CNBGameStatus lastStatus, CNBGameStatus curStatus)
        {
            LaunchSwitch(curStatus == CNBGameStatus.Gaming);
        }

        // 复位机翼
        private void ResetWingPlane()
        {
            _leftWingPlane.SetWingPlane(Singleton<PNBWingPlaneManager>.Instance.LeftWingPlaneId);
            _rightWingPlane.SetWingPlane(Singleton<PNBWingPlaneManager>.Instance.RightWingPlaneId);

            _curPlaneId = Singleton<PNBWingPlaneManager>.Instance.GetSameWingPlaneId();
            LaunchSwitch(MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming);
        }


        private void LaunchSwitch(bool isGaming)
        {
            if (_launchCoroutine != null)
            {
                StopCoroutine(_launchCoroutine);
            }

            // A status change can arrive while this object is inactive. A coroutine must not be
            // started then, so the method only resets effects.
            if (!isGaming || !gameObject.activeSelf)
            {
                _leftWingPlane.ResetBulletEffect();
                _rightWingPlane.ResetBulletEffect();
                return;
            }
            
            switch (_curPlaneId)
            {
                case 1:
                    _leftWingPlane.SetChildActive(_leftWingPlane.WingPlane1Effect.gameObject);
                    _rightWingPlane.SetChildActive(_rightWingPlane.WingPlane1Effect.gameObject);
                    // 3.55 s between the two sides, so each side fires every 7.1 s.
                    _launchBulletInterval = new WaitForSeconds(3.55f);
                    _launchCoroutine = StartCoroutine(WingPlane1());
                    break;
                case 2:
                    var power2 = MonoSingleton<CNBGameController>.Instance.LeftWPInGameSpecial;
                    // Interval is 1/power seconds. For example, a power of 4 gives 0.25 s between
                    // sides and 0.5 s per side.
                    _launchBulletInterval = new WaitForSeconds(1f/power2);
                    _launchCoroutine = StartCoroutine(WingPlane2());
                    break;
                case 3:
                    _launchBulletInterval = new WaitForSeconds(3.333f);
                    _launchCoroutine = StartCoroutine(WingPlane3());
                    break;
                case 4:
                    var power4 = MonoSingleton<CNBGameController>.Instance.LeftWPInGameSpecial;
                    var interval = 280f / power4;
                    // The full 280/power period is halved between the sides. For example, a power
                    // of 140 gives 2 s, so sides alternate every 1 s and each fires every 2 s.
                    _launchBulletInterval = new WaitForSeconds(interval / 2f);
                    _launchCoroutine = StartCoroutine(WingPlane4());
                    break;
                case 5:
                    _leftWingPlane.SetChildActive(_leftWingPlane.WingPlane5EffectTra.gameObject);
                    _rightWingPlane.SetChildActive(_rightWingPlane.WingPlane5EffectTra.gameObject);
                    // Per side: effect, 2.5 s wait, shot, 0.833 s wait, so one full left-right
                    // cycle takes 6.666 s.
                    _launchBulletInterval = new WaitForSeconds(0.833f);
                    _launchBullet5Interval = new WaitForSeconds(2.5f);
                    _launchCoroutine = StartCoroutine(WingPlane5());
                    break;
                case 6:
                    var power6 = MonoSingleton<CNBGameController>.Instance.LeftWPInGameSpecial;
                    // Same timing formula as case 4.
                    var interval6 = 280f / power6;
                    _launchBulletInterval = new WaitForSeconds(interval6 / 2f);
                    _launchCoroutine = StartCoroutine(WingPlane6());
                    break;
                case 7:
                    _leftWingPlane.SetChildActive(_leftWingPlane.WingPlane7Effect.gameObject);
                    _rightWingPlane.SetChildActive(_rightWingPlane.WingPlane7Effect.gameObject);
                    _launchBulletInterval = new WaitForSeconds(3.55f);
                    _launchCoroutine = StartCoroutine(WingPlane7());
                    break;
            }
        }

        /// <summary>
        /// Starts an endless shake on both effects, waits 2 s, then alternates shots. After each
        /// shot the effect scales back to 1 over 6.5 s and restarts its shake; 6.5 s is shorter
        /// than the 7.1 s before that side fires again.
        /// </summary>
        IEnumerator WingPlane1()
        {
            _leftWingPlane.WingPlane1Effect.localScale = Vector3.one;
            _leftWingPlane.WingPlane1Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
            _rightWingPlane.WingPlane1Effect.localScale = Vector3.one;
            _rightWingPlane.WingPlane1Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
            yield return new WaitForSeconds(2f);
            while (true)
            {
                _leftWingPlane.LaunchBullet(_curPlaneId, true);
                _leftWingPlane.ResetBullet1Effect();
                _leftWingPlane.WingPlane1Effect.DOScale(1f, 6.5f).OnComplete(() =>
                {
                    _leftWingPlane.WingPlane1Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
                }).SetEase(Ease.Linear);

                yield return _launchBulletInterval;
                
                _rightWingPlane.LaunchBullet(_curPlaneId, false);
                _rightWingPlane.ResetBullet1Effect();
                _rightWingPlane.WingPlane1Effect.DOScale(1f, 6.5f).OnComplete(() =>
                {
                    _rightWingPlane.WingPlane1Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
                }).SetEase(Ease.Linear);
                yield return _launchBulletInterval;
            }
        }

        IEnumerator WingPlane2()
        {
            while (true)
            {
                _leftWingPlane.LaunchBullet(_curPlaneId, true);
                yield return _launchBulletInterval;
                _rightWingPlane.LaunchBullet(_curPlaneId, false);
                yield return _launchBulletInterval;
            }
        }

        IEnumerator WingPlane3()
        {
            while (true)
            {
                // The wait comes before the shot, so the first volley lands 3.333 s after start,
                // and both sides fire together.
                yield return _launchBulletInterval;
                _leftWingPlane.LaunchBullet(_curPlaneId, true);
                _rightWingPlane.LaunchBullet(_curPlaneId, false);
            }
        }

        IEnumerator WingPlane4()
        {
            // 3 s grace period before the first shot.
            yield return new WaitForSeconds(3f);
            while (true)
            {
                _leftWingPlane.LaunchBullet(_curPlaneId, true);
                yield return _launchBulletInterval;
                _rightWingPlane.LaunchBullet(_curPlaneId, false);
                yield return _launchBulletInterval;
            }
        }

        IEnumerator WingPlane5()
        {
            // 2 s before the first effect; the effect's 2.5 s lead then delays the first left shot
            // to 4.5 s.
            yield return new WaitForSeconds(2f);
            while (true)
            {
                _leftWingPlane.PlayBullet5Effect();

                yield return _launchBullet5Interval;

                _leftWingPlane.LaunchBullet(_curPlaneId, true);

                yield return _launchBulletInterval;

                _rightWingPlane.PlayBullet5Effect();

                yield return _launchBullet5Interval;

                _rightWingPlane.LaunchBullet(_curPlaneId, false);

                yield return _launchBulletInterval;
            }
        }

        IEnumerator WingPlane6()
        {
            // 3 s grace period, then the same alternation as WingPlane4.
            yield return new WaitForSeconds(3f);
            while (true)
            {
                _leftWingPlane.LaunchBullet(_curPlaneId, true);

                yield return _launchBulletInterval;

                _rightWingPlane.LaunchBullet(_curPlaneId, false);

                yield return _launchBulletInterval;
            }
        }

        /// <summary>
        /// Same pattern as WingPlane1, applied to the WingPlane7 effect and its reset call.
        /// </summary>
        IEnumerator WingPlane7()
        {
            _leftWingPlane.WingPlane7Effect.localScale = Vector3.one;
            _leftWingPlane.WingPlane7Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
            _rightWingPlane.WingPlane7Effect.localScale = Vector3.one;
            _rightWingPlane.WingPlane7Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);

            yield return new WaitForSeconds(2f);

            while (true)
            {
                _leftWingPlane.LaunchBullet(_curPlaneId, true);
                _leftWingPlane.ResetBullet7Effect();
                _leftWingPlane.WingPlane7Effect.DOScale(1f, 6.5f).OnComplete(() =>
                {
                    _leftWingPlane.WingPlane7Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
                }).SetEase(Ease.Linear);

                yield return _launchBulletInterval;

                _rightWingPlane.LaunchBullet(_curPlaneId, false);
                _rightWingPlane.ResetBullet7Effect();
                _rightWingPlane.WingPlane7Effect.DOScale(1f, 6.5f).OnComplete(() =>
                {
                    _rightWingPlane.WingPlane7Effect.DOShakeScale(1f, _wingPlane1Scale, 20, 90f).SetEase(Ease.Linear).SetLoops(-1);
                }).SetEase(Ease.Linear);
                yield return _launchBulletInterval;
            }
        }
    }
}
