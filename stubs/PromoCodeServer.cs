// Stand-in for the promo-code service client. Like a licence server it always refuses: a frame after the
// request every code fails with a message, and no code unlocks anything.
using System;
using System.Collections;
using UnityEngine;

public class PromoCodeServer : MonoBehaviour
{
    public static PromoCodeServer instance;

    public event Action<string> OnCodeRedeemSuccess;
    public event Action<string> OnCodeRedeemFailure;

    void Awake()
    {
        instance = this;
    }

    public void RedeemPromoCode(string code)
    {
        StartCoroutine(Refuse());
    }

    private IEnumerator Refuse()
    {
        yield return null;
        if (OnCodeRedeemFailure != null) OnCodeRedeemFailure("The promo-code service is not available.");
    }
}
