/*
 * Records a named conflict with its evaluation result, both fixed at construction, and turns them
 * into a readable message. GetConflictMessage gives a missing structured type its own template and
 * otherwise appends the phrase chosen by ConflictTypeString. ToString gives a shorter form that
 * shows the raw enum value.
 */
using System;

using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;

namespace Peldevio.ApplicationFramework.Tools.StructuredType.Misc
{
    public class Conflict : IConflict
    {
        private readonly string _name;
        private readonly ConflictEvaluationResult _conflictType;

        public Conflict(string name, ConflictEvaluationResult conflictType)
        {
            _name = name;
            _conflictType = conflictType;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public ConflictEvaluationResult ConflictType
        {
            get
            {
                return _conflictType;
            }
        }

        public override string ToString()
        {
            return Name + ", ConflictType: " + ConflictType;
        }

        public string GetConflictMessage()
        {
            // Checked first because ConflictTypeString has no case for MissingStructuredType and
            // would throw for it.
            if (ConflictType == ConflictEvaluationResult.MissingStructuredType)
            {
                return "StructuredType: {0} is missing!".CurrentCultureFormat(Name);
            }
            // For example, Name "Motor" with MemberRemoved gives "Motor member removed!".
            return "{0} {1}".CurrentCultureFormat(Name, ConflictTypeString());
        }

        /// <summary>
        /// Maps each of the five member or rename results to a fixed English phrase.
        /// </summary>
        private string ConflictTypeString()
        {
            switch (ConflictType)
            {
                case ConflictEvaluationResult.NewMemberFound:
                    return "new member found!";
                case ConflictEvaluationResult.MemberRemoved:
                    return "member removed!";
                case ConflictEvaluationResult.NewMembersAndMemberRemovedFound:
                    return "new member found and member removed!";
                case ConflictEvaluationResult.MemberNameUpdated:
                    return "member renamed!";
                case ConflictEvaluationResult.StructuredTypeAndMemberNameUpdated:
                    return "StructuredType and MemberName were renamed!";
                // Any result not listed above throws NotSupportedException, so a new
                // ConflictEvaluationResult value needs a case here before GetConflictMessage can
                // report it.
                default:
                    throw new NotSupportedException("Invalid conflict type");
            }
        }
    }
}
