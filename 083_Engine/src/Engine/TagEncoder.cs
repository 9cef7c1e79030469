using System;

namespace Engine {
// Required to bind region id into register1 pred if the pred has a tag id.

class TagEncoder
{
    public int region_id;
    /// <summary>
    /// One encoder serves one region: region_id is fixed here and applied to every tag passed to
    /// encode.
    /// </summary>
    public TagEncoder(int id)
    {
        region_id = id;
    }
    public string encode(string tag)
    {
        // n.b. requires that tag not be null or "" due to the op= call in the
        // tag encoding mechanism. Caller must filter for not-null or not-empty:
        string result = Tags.EncodeRegionID(region_id, tag);
        GC.KeepAlive(this);
        return result;
    }
} // class TagEncoder

} // namespace
