/*
 * Base of the tag handlers, whose defaults accept no tag and do nothing. Raldeza calls both
 * execute overloads on the first handler whose isThisTag returns true, so a subclass overrides
 * isThisTag and the overload it needs.
 */
using System.Collections.Generic;
namespace LorsaTor
{
    /// <summary>
    /// Base of the tag handlers: each overrides the members that its tags need, and the others do
    /// nothing.
    /// </summary>
    public abstract class TagHandler
    {
        /// <summary>
        /// Any value set here stays on the handler instance, which Raldeza reuses for later frames.
        /// </summary>
        private int interval;
        private string collectTime;
        private List<object> dataList;

        public virtual bool isThisTag(Tag tag)
        {
            return false;
        }

        public virtual void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session)
        {
        }

        public virtual void execute(RaldezaSession session, Tag tag, Model.BR br)
        {
        }

        public virtual void resolve(Tag tag, RaldezaSession session)
        {
        }

        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        public string CollectTime
        {
            get { return collectTime; }
            set { collectTime = value; }
        }

        public List<object> DataList
        {
            get { return dataList; }
            set { dataList = value; }
        }
    }
}
