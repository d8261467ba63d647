/*
 * Sorts records by public fields found by name through reflection. Each Order compares two records
 * on one field, ascending, or descending when desc is set. OrderHelper tries a list of such orders
 * in turn and returns the first non-zero result, so later orders only break ties. It is an
 * IComparer<RECORD> usable with List.Sort.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

namespace meltelio
{
    public class Order<RECORD> : IOrder
    {
        protected string m_FieldName = "";
        protected bool m_Desc = false;
        protected FieldInfo m_FieldType = null;

        public Order(string fieldName)
        {
            m_FieldName = fieldName;
            m_FieldType = typeof(RECORD).GetField(m_FieldName);
        }

        public Order(string fieldName, bool desc) : this(fieldName)
        {
            m_Desc = desc;
        }

        /// <summary>
        /// False when the field is missing or its type does not implement the non-generic
        /// IComparable, as int and string do; Compare then treats all records as equal.
        /// </summary>
        public virtual bool Valid
        {
            get
            {								
                if (null == m_FieldType)
                {
                    return false;
                }

				string type_name = "IComparable";
                if (null == m_FieldType.FieldType.GetInterface(type_name))
                {
                    return false;
                }

                return true;
            }
        }

        public virtual int Compare(object rcd_x, object rcd_y)
        {
            if (!Valid)
            {
                return 0;
            }

            object x = m_FieldType.GetValue(rcd_x);
            object y = m_FieldType.GetValue(rcd_y);

            IComparable compVal = x as IComparable;
            if (null == compVal)
            {
                return 0;
            }
            
			// For field values 30 and 25, CompareTo gives a positive number, placing x after y;
			// descending negates it so x comes first.
			int ret = compVal.CompareTo(y);
			if (ret == 0)
			{
				return ret;
			}
			
            return m_Desc ? -ret : ret;
        }
    }

    public class OrderHelper<RECORD> : System.Collections.Generic.IComparer<RECORD>
    {
        private IOrder[] m_orders;

        public OrderHelper(IOrder[] orders)
        {
            m_orders = orders;
        }

        /// <summary>
        /// An empty orders array makes every pair equal.
        /// </summary>
        public int Compare(RECORD x, RECORD y)
        {
            foreach (IOrder iter in m_orders)
            {
                int ret = iter.Compare(x, y);
                if (0 != ret)
                {
                    return ret;
                }
            }
            
            return 0;
        }
    }
}
