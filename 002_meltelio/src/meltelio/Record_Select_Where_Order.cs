/*
 * Filters a collection of records by IWhere conditions combined with AND or OR, collecting matches
 * into a new list in input order. A separate call sorts a list in place by IOrder keys through
 * OrderHelper.
 */
using meltelio;

namespace meltelio
{
	public static class Record_Select_Where_Order
	{
		public static bool IsSelectMatch_where_and<RECORD>(RECORD record, IWhere[] wheres)
		{
			foreach (IWhere where in wheres) {
				// Stops at the first failing condition.
				if (!where.IsMatch(record)) {
					return false;
				}
			}
			// With an empty conditions array every record matches.
			return true;
		}

		public static bool IsSelectMath_where_or<RECORD>(RECORD record, IWhere[] wheres)
		{
			foreach (IWhere where in wheres) {
				if (where.IsMatch(record)) {
					return true;
				}
			}
			// With an empty conditions array no record matches.
			return false;
		}

		public static System.Collections.Generic.List<RECORD> SelectMath_where<RECORD>
			(System.Collections.Generic.ICollection<RECORD> list, IWhere[] wheres, bool is_and)
		{
			System.Collections.Generic.List<RECORD> record_list = new System.Collections.Generic.List<RECORD>();
			foreach (RECORD record in list) {
				if (is_and) {
					if (IsSelectMatch_where_and<RECORD>(record, wheres)) {
						record_list.Add(record);
					}
				} else {
					if (IsSelectMath_where_or<RECORD>(record, wheres)) {
						record_list.Add(record);
					}
				}
			}
			return record_list;
		}

		public static void Order<RECORD>(System.Collections.Generic.List<RECORD> list, IOrder[] orders)
		{
			// Sorts the passed list itself; nothing is returned.
			list.Sort(new OrderHelper<RECORD>(orders));
		}
	}
}
