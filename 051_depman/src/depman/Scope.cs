/*
 * Abstract scope identified by an integer Id. Two scopes are equal whenever their Ids match, even
 * across subclasses, and Id is also the hash. A HashSet of scopes therefore keeps one entry per
 * Id.
 */
namespace depman
{
    public abstract class Scope
    {
        public override int GetHashCode()
        {
            return Id;
        }

        public override bool Equals(object o)
        {
            Scope s = o as Scope;
            if (s == null)
            {
                return false;
            }
            else
            {
                return this.Id == s.Id;
            }
        }

        public abstract Scope Parent
        {
            get;
        }

        public abstract int Id
        {
            get;
        }
    };
};
