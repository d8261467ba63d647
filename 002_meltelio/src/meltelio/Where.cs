/*
 * Builds record filters that test one public field, found by name through reflection, and combines
 * them with AND and OR. Each field test first rejects an object whose runtime type is not exactly
 * RECORD. It then rejects the object when T is not the field's declared type, and only after that
 * reads the field. WhereAnd and WhereOr hold any IWhere, including each other, so a filter can be
 * a tree evaluated left to right with short-circuiting.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace meltelio
{
    public class WhereBase<RECORD> : IWhere
    {
        public string m_FieldName;
        /// <summary>
        /// Null when RECORD has no public field of this name; the IsMatch overrides then throw on
        /// reading FieldType.
        /// </summary>
        public FieldInfo m_FieldType;

        protected WhereBase(string fieldName)
        {
            m_FieldName = fieldName;
            m_FieldType = typeof(RECORD).GetField(m_FieldName);
        }

        /// <summary>
        /// Exact type match, so a subclass of RECORD is rejected; a null record throws from
        /// GetType.
        /// </summary>
        protected bool type_valid(object record)
        {
            if (!record.GetType().Equals(typeof(RECORD)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base filter matches nothing.
        /// </summary>
        public virtual bool IsMatch(object record)
        {
            return false;
        }
    }

    public class WhereEqual<RECORD, T> : WhereBase<RECORD>
    {
        protected T m_val = default(T);
        protected bool m_inverse = false;

        public WhereEqual(string fieldName, T val) : base(fieldName)
        {
            m_val = val;
        }

        public WhereEqual(string fieldName, T val, bool inverse) : this(fieldName, val)
        {
            m_inverse = inverse;
        }

        public override bool IsMatch(object record)
        {
            if (!type_valid(record))
            {
                return false;
            }

            // Exact type equality: WhereEqual<R, long> against an int field returns false for
            // every record, even when the numbers agree and even with inverse set.
            if (!typeof(T).Equals(m_FieldType.FieldType))
            {
                return false;
            }

            // object.Equals compares the boxed field value with m_val by value, so int 5 equals 5
            // and strings compare by content; inverse flips the outcome.
            bool ret = object.Equals(m_FieldType.GetValue(record), m_val);
            return m_inverse ? !ret : ret;
        }
    }

    public class WhereLessThan<RECORD, T> : WhereBase<RECORD> where T : IComparable
    {
        protected T m_val = default(T);
        protected bool m_equal = false;

        public WhereLessThan(string fieldName, T val) : base(fieldName)
        {
            m_val = val;
        }

        public WhereLessThan(string fieldName, T val, bool equal) : this(fieldName, val)
        {
            m_equal = equal;
        }
    }

       public class WhereLargeThan<RECORD, T> : WhereBase<RECORD> where T : IComparable
    {
        protected T m_val = default(T);
        protected bool m_equal = false;

        public WhereLargeThan(string fieldName, T val) : base(fieldName)
        {
            m_val = val;
        }

        public WhereLargeThan(string fieldName, T val, bool equal) : this(fieldName, val)
        {
            m_equal = equal;
        }
    }

    public class WhereBetween<RECORD, T> : WhereBase<RECORD> where T : IComparable
    {
        protected T m_lower = default(T);
        protected T m_uper = default(T);

        public WhereBetween(string fieldName, T val_lower, T val_uper) : base(fieldName)
        {
            m_lower = val_lower;
            m_uper = val_uper;
        }

        /// <summary>
        /// Both ends are exclusive: with lower 10 and upper 20, 15 matches while 10 and 20 do not,
        /// since lower.CompareTo(10) is 0 and fails the &gt;= 0 test.
        /// </summary>
        public override bool IsMatch(object record)
        {
            if (!type_valid(record))
            {
                return false;
            }

            if (!typeof(T).Equals(m_FieldType.FieldType))
            {
                return false;
            }

            object val = m_FieldType.GetValue(record);

            if (m_lower.CompareTo(val) >= 0)
            {
                return false;
            }

            if (m_uper.CompareTo(val) <= 0)
            {
                return false;
            }

            return true;
        }
    }

    public class WhereBetweenL<RECORD, T> : WhereBetween<RECORD, T> where T : IComparable
    {
        public WhereBetweenL(string fieldName, T val_lower, T val_uper) : base(fieldName, val_lower, val_uper)
        {
        }
    }

    public class WhereBetweenU<RECORD, T> : WhereBetween<RECORD, T> where T : IComparable
    {
        public WhereBetweenU(string fieldName, T val_lower, T val_uper) : base(fieldName, val_lower, val_uper)
        {
        }
    }

    public class WhereBetweenLU<RECORD, T> : WhereBase<RECORD> where T : IComparable
    {
        protected T m_lower = default(T);
        protected T m_uper = default(T);

        public WhereBetweenLU(string fieldName, T val_lower, T val_uper) : base(fieldName)
        {
            m_lower = val_lower;
            m_uper = val_uper;
        }

        /// <summary>
        /// Both ends are inclusive: with 10 and 20, the values 10, 15 and 20 all match. If lower
        /// exceeds upper, nothing matches.
        /// </summary>
        public override bool IsMatch(object record)
        {
            if (!type_valid(record))
            {
                return false;
            }

            if (!typeof(T).Equals(m_FieldType.FieldType))
            {
                return false;
            }

            object val = m_FieldType.GetValue(record);

            if (m_lower.CompareTo(val) > 0)
            {
                return false;
            }

            if (m_uper.CompareTo(val) < 0)
            {
                return false;
            }

            return true;
        }
    }

    public class WhereAnd : IWhere
    {
        protected List<IWhere> list = new List<IWhere>();

        /// <summary>
        /// The array's filters are copied into the list; a null array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public WhereAnd(IWhere[] args)
        {
            list.AddRange(args);
        }

        /// <summary>
        /// Stops at the first failing filter; an empty list matches every record.
        /// </summary>
        public virtual bool IsMatch(object record)
        {
            foreach (var iter in list)
            {
                if(!iter.IsMatch(record))
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class WhereOr : IWhere
    {
        protected List<IWhere> list = new List<IWhere>();

        public WhereOr(IWhere[] args)
        {
            list.AddRange(args);
        }

        /// <summary>
        /// Stops at the first matching filter; an empty list also matches every record, so an empty
        /// OR and an empty AND agree.
        /// </summary>
        public virtual bool IsMatch(object record)
        {
            foreach (var iter in list)
            {
                if(iter.IsMatch(record))
                {
                    return true;
                }
            }            

            return 0 == list.Count;
        }
    }
}
