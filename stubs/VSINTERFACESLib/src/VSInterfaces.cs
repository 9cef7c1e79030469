// Stand-in for VSINTERFACESLib, the interop assembly of the legacy application's "Visual
// Components" COM type library: the host that registers that library can't be had here. It
// declares, as plain .NET interfaces, the members that 002_MathcadConverter (Mathcad.Components)
// implements or calls: the component executive and its container, the input/output queues, and
// the matrix data a component exchanges through them. The executive itself is handed in by the
// host (McxComponent.Initialize); nothing here implements it.
namespace VSINTERFACESLib
{
    /// <summary>Application state set on the executive around a step.</summary>
    public enum VSAPPSTATE
    {
        VSAPPSTATE_SUSPENDED = 0,
        VSAPPSTATE_RUN = 1,
    }

    /// <summary>Kind of the data a component exchanges; the stream record stores it as a dword (3 = complex).</summary>
    public enum VSDATATYPE
    {
        VSDATATYPE_REAL = 1,
        VSDATATYPE_STRING = 2,
        VSDATATYPE_COMPLEX = 3,
    }

    /// <summary>Rows and columns of a data value.</summary>
    public struct VSDATABOUNDS
    {
        public int Rows;
        public int Cols;
    }

    /// <summary>The object that calls back into a component's container.</summary>
    public interface IVSObject
    {
    }

    /// <summary>Matrix data passed through the queues.</summary>
    public interface IVSDataType
    {
        void InitNew(uint rows, uint cols, bool bImag);
        IVSDataType Clone();
        VSDATATYPE DataType { get; }
        uint Dimensions { get; }
        VSDATABOUNDS Bounds { get; set; }
        bool IsComplex { get; set; }
        int Lock(bool writeLock);
        int LockI(bool writeLock);
        void Unlock();
        void UnlockI();
        bool IsString(uint row, uint col);
        bool IsMatrix(uint row, uint col);
        bool IsObject(uint row, uint col);
        string GetStringValue(uint row, uint col);
        void SetStringValue(uint row, uint col, string str);
        IVSDataType GetElement(uint row, uint col);
        void SetElement(uint row, uint col, IVSDataType elem);
        IVSDataType GetSubmatrix(uint srow, uint scol, VSDATABOUNDS bounds);
        void SetSubmatrix(uint drow, uint dcol, IVSDataType mat);
    }

    /// <summary>Unit powers of a data value, one per base unit.</summary>
    public interface IVSUnitData
    {
        void SetUnitSystem(int unit_sys);
        void GetUnitSystem(ref int unit_sys);
        void GetNumBaseUnits(ref int res);
        void SetUnitValue(int index, double val);
        void GetUnitValue(int index, ref double result);
        void GetUnitName(int index, ref string result);
        bool IsDimensionless { get; }
    }

    /// <summary>A component input port: the component receives its argument from it.</summary>
    public interface IVSQueueInput
    {
        void IsReady();
        IVSDataType Recv();
    }

    /// <summary>A component output port: the component sends its result to it.</summary>
    public interface IVSQueueOutput
    {
        void Send(IVSDataType lppVSData);
        void IsReady();
    }

    /// <summary>The executive of a visual component, handed in by the host.</summary>
    public interface IVSObjectExec2
    {
        void GetNumPorts(ref uint nInputs, ref uint nOutputs);
        void SetNumPorts(uint nInputs, uint nOutputs, bool bNotify);
        void SetInput(uint index, IVSQueueInput input);
        void SetOutput(uint index, IVSQueueOutput output);
        void StateChange(VSAPPSTATE state);
        void Step(ref int key);
        void Error(int bSet);
    }

    /// <summary>The container side that the executive calls back while stepping.</summary>
    public interface IVSItemContainerExec
    {
        void Stepped(IVSObject lpVSObject, ref int lpKey);
        void GetAppState(IVSObject lpVSObject, ref VSAPPSTATE pState);
        void Error(IVSObject lpVSObject, string pcszError);
        void SetAppState(IVSObject lpVSObject, VSAPPSTATE vsState);
    }
}
