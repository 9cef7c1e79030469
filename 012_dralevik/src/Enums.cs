namespace dralevik {
    // Argument positions that sheet errors point at: the range descriptor is the second argument
    // of READEXCEL and the fifth of WRITEEXCEL (Descriptor raises its own errors at 2 and 5).
    public enum MplError : uint {
        BadSource = 2,
        BadTarget = 5,
    }

    // What reading does at a row missing from the sheet, as Descriptor.SetBlank numbers the
    // READEXCEL argument: "skip" 1, "read" 2, "stop reading" 3.
    public enum BlankRows : uint {
        Skip = 1,
        Warn = 2,
        Strict = 3,
    }
}
