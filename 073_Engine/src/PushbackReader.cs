/*
 * Lets a TextReader be read with characters pushed back. Read returns pushed values newest first,
 * and only when none remain does it read from the wrapped reader.
 */
using System;
using System.Collections;
using System.IO;

public class PushbackReader
{
	private Stack m_stack;

	private TextReader m_reader;

	public PushbackReader(TextReader r)
	{
		m_stack = new Stack();
		m_reader = r;
	}

	public void Unread(int c)
	{
		// Any int can be pushed back, including -1, and there is no limit on how many.
		m_stack.Push(c);
		GC.KeepAlive(this);
	}

	public int Read()
	{
		if (m_stack.Count == 0)
		{
			int result = m_reader.Read();
			GC.KeepAlive(this);
			return result;
		}
		int result2 = (int)m_stack.Pop();
		GC.KeepAlive(this);
		return result2;
	}
}
