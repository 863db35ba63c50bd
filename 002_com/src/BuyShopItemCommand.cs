/*
 * Records the claim of a shop item as an audit command. PopulateRequest copies the item id, start
 * time, current time and video-extra flag into the request. In the same step it completes the
 * claim on the profile's shop item tracker with the current time and that flag. A mocked run only
 * saves the session profile.
 */
using com.torvinex.orca.config;
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;


public class BuyShopItemCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.BuyShopItemAudit>
{
    private PlayerProfile profile;
    private uint shopItemId;
    private long startTime;
    private long timeNow;
    private bool throughVideoExtra;

    public BuyShopItemCommand(PlayerProfile prof, uint shopItemId, long startTime, long timeNow,
        bool throughVideoExtra)
    {
        this.profile = prof;
        this.shopItemId = shopItemId;
        this.startTime = startTime;
        this.timeNow = timeNow;
        this.throughVideoExtra = throughVideoExtra;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.BuyShopItem; }
    }

    protected override void PopulateRequest(com.torvinex.orca.commands.BuyShopItemAudit request)
    {
        request.shopItemId = shopItemId;
        request.startTimeMsecs = startTime;
        request.timeNowMsecs = timeNow;
        request.throughVideoExtra = throughVideoExtra;
        // startTime goes only into the request; the local claim uses timeNow.
        profile.ShopItemTracker.CommandCompleteClaimItem(shopItemId, timeNow, throughVideoExtra);
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
