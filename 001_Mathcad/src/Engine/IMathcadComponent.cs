/*
 * Declares two component contracts. Each pairs a lock and unlock with reading and writing values
 * by a place name. The first contract can also report whether an unchanged value may be skipped,
 * and can commit.
 */
using MathcadAutomationPrivate;
namespace Engine
{
    public interface IMathcadComponent
    {
        bool LockComponent();
        bool LockComponent(bool wait);
        void UnlockComponent();
        void SetValue(string place, Mathcad.IValue value);
        Mathcad.IValue GetValue(string place);

        bool ShouldSkipUnchangedValue(string place);
        void Commit();
    }

    public interface IMathcadComponent2
    {
        bool LockComponent();
        bool LockComponent(bool wait);
        void UnlockComponent();

        void SetValue(string place, Mathcad.IValue value);
        Mathcad.IValue GetValue(string place);
    }
}
