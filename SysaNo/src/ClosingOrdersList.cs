/*
 * Tracks the remaining quantity of each order sent to close positions, keyed by order id, under
 * one lock. DecreaseActiveQuantity removes an order once its balance reaches exactly zero and
 * remembers its id, so a later AddActive for that id is ignored. Whenever no active orders remain
 * after a decrease, owner.PositionsChanged is set.
 */
using System.Collections.Generic;

using System.Linq;

namespace SysaNo
{
	class ClosingOrdersList
	{
		Connection owner;
		Dictionary<long, int> activeOrdersBalance = new Dictionary<long, int>();
		List<long> executedOrCanceledOrders = new List<long>();
		
		object ordersListGuard = new object();
		
		public ClosingOrdersList(Connection _owner)
		{
			owner = _owner;
		}
		
		public bool AreAllOrdersExecuted()
		{
			bool result;
			lock (ordersListGuard)
			{
				result = activeOrdersBalance.Count() == 0;
			}
			return result;
		}
		
		public void AddActive(long order, int quantity)
		{
			lock (ordersListGuard)
			{
				var somethingExists = executedOrCanceledOrders.Exists(o => o == order);
				if (!somethingExists)
				{
					// Dictionary.Add throws if the id is already active.
					activeOrdersBalance.Add(order, quantity);
				}
			}
		}
		
		public void DecreaseActiveQuantity(long order, int quantity)
		{
			lock (ordersListGuard)
			{
				if (activeOrdersBalance.ContainsKey(order))
				{
					activeOrdersBalance[order] -= quantity;
					if (activeOrdersBalance[order] == 0)
					{
						activeOrdersBalance.Remove(order);
						executedOrCanceledOrders.Add(order);
					}
				}
			}
			
			if (AreAllOrdersExecuted())
			{
				owner.PositionsChanged.Set();
			}
		}
	}
}
