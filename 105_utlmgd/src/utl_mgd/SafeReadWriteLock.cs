namespace utl_mgd {

/***
 *
 * You can acquire multiple read locks as long as no writers acquired a lock.
 *
 * You can acquire a write if there are no other readers or writers holding the lock.
 * Acquiring a write lock will block until all reader locks are released. If the writer
 * keeps acquiring the write lock (just aquire one write lock at a time) you can starve the
 * readers out of the lock.
 *
 **/
public class SafeReadWriteLock
{
  public SafeReadWriteLock()
  {
    m_write_lock = new SafeMutex("SafeReadWriteLock:write");
    m_reader_count_lock = new SafeMutex("SafeReadWriteLock:rcount");
    m_reader_count = 0;
    m_no_readers = new SafeEvent("SafeReadWriteLock:no readers");
    // Starts signalled because there are no readers yet.
    m_no_readers.Set();
  }

  /// <summary>
  /// Briefly taking m_write_lock makes new readers queue behind a writer that holds it.
  /// </summary>
  public void WaitReadLock()
  {
    m_write_lock.WaitOne();
    m_reader_count_lock.WaitOne();
    try {
      // The first reader resets m_no_readers so writers block, and the last reader sets it again.
      if ((++m_reader_count) == 1) { m_no_readers.Reset(); } }
    finally {m_reader_count_lock.ReleaseMutex(); m_write_lock.ReleaseMutex();}
  }

  public void ReleaseReadLock()
  {
    m_reader_count_lock.WaitOne();
    try {
      if ((--m_reader_count) == 0) { m_no_readers.Set(); } }
    finally {m_reader_count_lock.ReleaseMutex();}
  }

  /// <summary>
  /// m_write_lock stays held until ReleaseWriteLock, which blocks new readers while existing ones
  /// drain.
  /// </summary>
  public void WaitWriteLock()
  {
    m_write_lock.WaitOne();
    m_no_readers.WaitOne();
  }

  public void ReleaseWriteLock()
  {
    m_write_lock.ReleaseMutex();
  }

  private SafeMutex m_write_lock;
  private SafeMutex m_reader_count_lock;
  private int m_reader_count;
  private SafeEvent m_no_readers;
}

}
