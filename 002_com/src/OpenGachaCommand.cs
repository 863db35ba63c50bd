/*
 * Sends a request to open a gacha box and keeps the rewards that come back. When mocked, it rolls
 * those rewards locally from shared config instead. PopulateRequest fills in the box id.
 * HandleResponse copies the reply's rewards into the public Rewards list and reports them to
 * analytics. HandleMocked builds Rewards itself: for each box output, repeated quantity times, it
 * collects the prizes of that output's set and draws one by weight with PickPrize, then reports
 * the rewards and saves the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.commands;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class OpenGachaCommand : AbstractGameServiceRpc<OpenGachaReq,OpenGachaResp>
{
	public List<RewardTO> Rewards;
	private GachaBoxTemplate gachaBox;

	public OpenGachaCommand(GachaBoxTemplate box)
	{
		gachaBox = box;
	}

	public override RpcType RpcEnumType
	{
		get { return RpcType.OpenGacha; }
	}

	protected override void PopulateRequest(OpenGachaReq request)
	{
		// With no box, the request's box id is left unset.
		if(gachaBox != null)
		{
			request.gachaBoxId = gachaBox.id;
		}
	}

	protected override void HandleResponse(OpenGachaResp response)
	{
		Rewards = response.rewards.ToList();
		OrcaAnalytics.TrackRewardEvent(OrcaAnalyticEvents.Reward.Receive, Rewards, OrcaAnalytics.RewardSource.GatchaBox);
	}

	public static GachaPrizeTemplate PickPrize(List<GachaPrizeTemplate> prizes)
	{
		// Weighted draw: a random point scaled to the total weight is walked down the prizes in id
		// order, and the first prize whose weight takes it below zero wins. Example: weights 1 and
		// 3 with the point at 2.0 give 2-1=1, not below zero, then 1-3=-2, so the second prize
		// wins. Sorting by id keeps the walk order fixed whatever order the list arrives in.
		int totalWeight = prizes.Sum(template=>template.weight);
		float weightPosition = UnityEngine.Random.value * totalWeight;
		GachaPrizeTemplate prize = prizes
			.OrderBy(template=>template.id)
			.First(rs =>
			{
				weightPosition -= rs.weight;
				return weightPosition < 0;
			});

		return prize;
	}

	public override void HandleMocked()
	{
		Rewards = new List<RewardTO>();

		foreach (var gachaOutput in gachaBox.outputs)
		{
			for(var i = 0; i < gachaOutput.quantity; i++)
			{
				var id = gachaOutput.gachaSetId;
				var prizes =  new List<GachaPrizeTemplate>();
				// Every prize in config is scanned again for each single draw.
				foreach(var template in Config.Shared.GachaPrize)
				{
					if(template.gachaSetId.Equals(id))
					{
						prizes.Add(template);
					}
				}
				// A set with no prizes in config adds no reward for that pass. This check also
				// keeps PickPrize from ever getting an empty list from here.
				if(prizes.Count > 0)
				{
					var prize = PickPrize(prizes);
					var reward = new RewardTO();
					// One prize can fill any mix of character, skin and tint. Each is sent as a
					// one-element array, and the ones a prize lacks stay unset.
					if(prize.character != null)
					{
						reward.characterIds = new string[1] {prize.character.id};
					}
					if(prize.kartSkin != null)
					{
						reward.kartSkinIds = new uint[1]{prize.kartSkin.id};
					}
					if(prize.kartTint != null)
					{
						reward.kartTintIds = new uint[1]{prize.kartTint.id};
					}
					// Zero or negative currency amounts are left out, so resources can be an empty
					// array.
					List<Resource> resources = new List<Resource>();
					if(prize.soft > 0)
					{
						resources.Add(new Resource(){amount = prize.soft, type = Config.Shared.Settings.Currencies.soft.id});
					}
					if(prize.premium > 0)
					{
						resources.Add(new Resource() {amount = prize.premium, type = Config.Shared.Settings.Currencies.premium.id});
					}
					reward.resources = resources.ToArray();
					Rewards.Add(reward);
				}
			}
		}

		OrcaAnalytics.TrackRewardEvent(OrcaAnalyticEvents.Reward.Receive, Rewards, OrcaAnalytics.RewardSource.GatchaBox);

		Session.Instance.Profile.Save();
	}
}
