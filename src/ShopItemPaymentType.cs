/*
 * Enumerates the payment or acquisition methods a shop item can use, including NONE.
 */
using UnityEngine;

public enum ShopItemPaymentType
{
    NONE, GOLD, INAPP, VIDEOADS, SHARING, RESTORE
}
