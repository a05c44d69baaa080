/*
 * A buy sign on a grid tile that can reveal a chest. Buying pays the value out only when the chest
 * is clicked or 15 seconds pass, whichever comes first. Until then the value is held in the game
 * state's UnprocessedChestGold, and the payout subtracts it again before earning the currency.
 * EnableChest must be called before Buy, which otherwise does nothing.
 */
using UnityEngine;
using System;
using IXBEROEngine;
using IXBERO.Core;

public class CIGBuySign : MonoBehaviour
{

	public GameObject chestGO = null;
 	public SpriteRenderer sign = null;
 	public SpriteRenderer chest = null;
 	public SpriteTweenAlpha tween = null;
  
    public GridTile tile = null;

    protected bool _haveChest = false;

    protected virtual void OnGridTileStatusChanged(CIGEnums.Status oldStatus)
    {
        if(this == null) //this is an ugly fix... Implications are not researched
        {
            return;
        }

        // Keeps the chest drawn one sorting step above the sign.
        if (chest != null && sign != null)
        {
            chest.sortingOrder = sign.sortingOrder + 1;
        }
    }

    /// <summary>
    /// Builds the payout closure. A positive value is earned and shown as a pling at the top of the
    /// chest; the chest then fades through the tween if there is one, and is otherwise destroyed.
    /// </summary>
    public static Action CollectAction(CIGEnums.PlingType type, string currencyType, decimal value, GameObject chestGO, SpriteTweenAlpha tween)
    {
        return () =>
        {
            if (value > 0 && CIGGameState.IsAvailable)
            {
                CIGGameState.Instance.UnprocessedChestGold -= value;
                CIGGameState.Instance.EarnCurrencies(new Currencies(currencyType, value));
                if (chestGO != null)
                {
                    Renderer renderer = chestGO.GetComponent<Renderer>();
                    Vector3 position = renderer.bounds.center;
                    position.y = renderer.bounds.max.y;
                    IconManager.Instance.Show(type, Formatter.Instance.GameCurrency(value), position);
                }
            }

            // fade out the chest if it still exists
            if (tween != null)
            {
                tween.PlayForward();
            }
            else
            {
                if (chestGO != null)
                    Destroy(chestGO);
            }
        };
    }

    public void Buy(CIGEnums.PlingType type, string currencyType, decimal value)
    {
        if (!_haveChest)
        {
            return;
        }

        // Recorded as pending before payout; the collect action removes it again.
        CIGGameState.Instance.UnprocessedChestGold += value;
        if (sign != null)
        {
            sign.enabled = false;
        }

        Action collect = CollectAction(type, currencyType, value, chestGO, tween);

        BoxCollider2D collider = null;
        if (chestGO != null)
        {
            collider = chestGO.GetComponent<BoxCollider2D>();
        }

        if (collider != null)
        {
            // The chest is moved to this sign's parent before it becomes clickable.
            chestGO.transform.parent = this.transform.parent;

            collider.enabled = true;
            Timer timer = null;
            // Whichever fires first, the 15-second timer or a chest click, disables the collider
            // and cancels the timer before collecting.
            timer = TimerManager.Instance.CreateClockTimer(DateTimeKind.Utc, TimeSpan.FromSeconds(15), () =>
            {
                if (collider != null)
                {
                    collider.enabled = false;
                }
                
                if (timer != null)
                {
                    timer.Cancel();
                }
                
                collect();
            });

            Clickable.Instance(chestGO).OnClickEvent += (target) =>
            {
                if (collider != null)
                {
                    collider.enabled = false;
                }
                
                if (timer != null)
                {
                    timer.Cancel();
                }
                
                collect();
            };
        }
        else
        {
            // Without a chest collider, the value is paid out at once.
            collect();
        }
    }

    public void EnableChest()
    {
        chestGO.SetActive(true);
        _haveChest = true;
    }
}
