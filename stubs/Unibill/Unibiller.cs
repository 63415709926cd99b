// Stand-in for the Unibill billing library: products from the "BillingProducts" resource; purchases answer unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;
using Unibill;
using Unibill.Impl;

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public static class Unibiller
{
	const float ANSWER_DELAY = 0.5f;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;

	public static bool Initialised;
	/// <summary>For tests: when set, Initialise never answers.</summary>
	public static bool Silent;
	static bool m_approveNext;
	static Dictionary<string, int> m_counts = new Dictionary<string, int>();

	public static PurchasableItem[] AllConsumablePurchasableItems
	{
		get { return ProductCatalog.Load(true); }
	}

	public static PurchasableItem[] AllNonConsumablePurchasableItems
	{
		get { return ProductCatalog.Load(false); }
	}

	/// <summary>Reports ready through onBillerReady a moment later (never while Silent).</summary>
	public static void Initialise(object p_products = null)
	{
		Debug.Log("Unibill: initialising");
		Player.Schedule(ANSWER_DELAY, delegate
		{
			if (Silent)
				return;
			Initialised = true;
			Debug.Log("Unibill: ready");
			if (onBillerReady != null)
				onBillerReady(UnibillState.SUCCESS);
		});
	}

	/// <summary>Fails a moment later, unpaid, unless a test called ApproveNextPurchase.</summary>
	public static void initiatePurchase(PurchasableItem p_item, string p_payload)
	{
		Debug.Log("Unibill: purchase of " + p_item.Id + " started");
		bool l_approved = m_approveNext;
		m_approveNext = false;
		Player.Schedule(ANSWER_DELAY, delegate
		{
			if (l_approved)
			{
				RecordPurchase(p_item.Id);
				Debug.Log("Unibill: purchase of " + p_item.Id + " completed");
				if (onPurchaseCompleteEvent != null)
					onPurchaseCompleteEvent(new PurchaseEvent(p_item, "receipt-" + p_item.Id));
			}
			else
			{
				Debug.Log("Unibill: purchase of " + p_item.Id + " failed: not paid");
				if (onPurchaseFailed != null)
					onPurchaseFailed(p_item);
			}
		});
	}

	public static int GetPurchaseCount(PurchasableItem p_item)
	{
		int l_count;
		m_counts.TryGetValue(p_item.Id, out l_count);
		return l_count;
	}

	/// <summary>For tests: the next initiatePurchase completes.</summary>
	public static void ApproveNextPurchase()
	{
		m_approveNext = true;
	}

	/// <summary>For tests: counts one purchase of the item with that Id.</summary>
	public static void RecordPurchase(string p_id)
	{
		int l_count;
		m_counts.TryGetValue(p_id, out l_count);
		m_counts[p_id] = l_count + 1;
	}

	/// <summary>For tests: no handlers, no purchases, not initialised, not silent.</summary>
	public static void Reset()
	{
		onBillerReady = null;
		onPurchaseCompleteEvent = null;
		onPurchaseFailed = null;
		onPurchaseCancelled = null;
		Initialised = false;
		Silent = false;
		m_approveNext = false;
		m_counts.Clear();
	}
}

namespace Unibill
{
	public class PurchasableItem
	{
		public string Id;
		public string name;
		public string localizedPriceString;

		public PurchasableItem(string p_id, string p_name, string p_price)
		{
			Id = p_id;
			name = p_name;
			localizedPriceString = p_price;
		}
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;

		public PurchaseEvent(PurchasableItem p_item, string p_receipt)
		{
			PurchasedItem = p_item;
			Receipt = p_receipt;
		}
	}
}

namespace Unibill.Impl
{
	/// <summary>
	/// The "BillingProducts" resource: a header line, then `kind,Id,name,localizedPriceString` per
	/// product, kind being consumable or nonconsumable.
	/// </summary>
	public static class ProductCatalog
	{
		public static PurchasableItem[] Load(bool p_consumable)
		{
			List<PurchasableItem> l_items = new List<PurchasableItem>();
			TextAsset l_asset = (TextAsset)Resources.Load("BillingProducts", typeof(TextAsset));
			string[] l_lines = l_asset.text.Replace("\r", "").Split('\n');
			for (int i = 1; i < l_lines.Length; i++)
			{
				string[] l_fields = l_lines[i].Split(',');
				if (l_fields.Length == 4 && (l_fields[0] == "consumable") == p_consumable)
					l_items.Add(new PurchasableItem(l_fields[1], l_fields[2], l_fields[3]));
			}
			return l_items.ToArray();
		}
	}
}
