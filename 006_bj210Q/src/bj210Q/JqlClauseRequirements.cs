using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace bj210Q
{
	internal class JqlClauseRequirements
	{
        public JqlClauseRequirements()
        {

        }



        /// <summary>
        /// A clause already matched by a pending requirement (compared with SqlStrings.EqualsIgnoreCase) is not added
        /// again, so Requires holds each requirement once.
        /// </summary>
        public void Add(string clause)
        {
            if (!RecurseRequirePost(clause))
            {
                Requires.Add(clause);
            }
        }


        public void Fulfilled(string fulfills)
        {
            // Remove fulfilled no matter what
            for (int i=0; i < Requires.Count; i++)
            {
                if (SqlStrings.EqualsIgnoreCase(fulfills, Requires[i]))
                {
                    Requires.RemoveAt(i);
                }
            }
            // Fulfilling a clause also fulfils every clause queued under it in OperatorRequires,
            // and so on down the chain.
            RecurseFulfill(fulfills);
        }


        public void RecurseFulfill(string fulfills)
        {
            // The key is passed through ClauseKeys.K before lookup, so keys stored in OperatorRequires
            // must use the same form.
            fulfills = ClauseKeys.Normalize(fulfills);
            if (OperatorRequires.ContainsKey(fulfills))
            {
                List<string> pendingFulfills = OperatorRequires[fulfills];
                // The entry is removed before recursing, so keys that lead back to each other
                // cannot recurse forever.
                OperatorRequires.Remove(fulfills);
                foreach (string newFulfills in pendingFulfills)
                {
                    Fulfilled(newFulfills);
                }
            }
        }


        public bool RecurseRequirePost(string clause)
        {
            foreach (string field in Requires)
            {
                if (SqlStrings.EqualsIgnoreCase(clause, field))
                {
                    return true;
                }
            }
            return false;
        }

        internal void CheckIfSatisfied()
        {
            if (Requires.Count > 0)
            {
                StringBuilder fullExceptionMessage = new StringBuilder("At least ");
                for (int i = 0; i < Requires.Count; i++)
                {
                    if (i > 0)
                    {
                        fullExceptionMessage.Append(",");
                    }
                    fullExceptionMessage.Append(Requires[i]);
                }
                fullExceptionMessage.Append(" must be specified in this SQL Query");
                // Thrown only while requirements remain. For example, with BoardId and SprintId
                // pending, the message reads "At least BoardId,SprintId must be specified in this
                // SQL Query".
                throw new EvdeFenException("", fullExceptionMessage.ToString());
            }
        }




        // Lists containing clauses required to be present
        List<string> Requires = new List<string>();
        internal Dictionary<string, List<string>> OperatorRequires = new Dictionary<string, List<string>>();
    }
}
