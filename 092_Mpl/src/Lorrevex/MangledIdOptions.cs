/*
 * Names three option values, None, MuPAD and Axiom, numbered zero to two.
 */
namespace Lorrevex
{
    public enum MangledIdOptions
    {
        None = 0,
        MuPAD = 1,
        Axiom = 2,
    }
}
