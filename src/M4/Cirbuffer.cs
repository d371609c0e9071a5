using System.Threading;

namespace M4
{
    /// <summary>
    /// Fixed-size circular queue between the bridge's socket thread (writer) and its order thread
    /// (reader). A read waits while the queue is empty; a write waits while it is full.
    /// </summary>
    class Cirbuffer
    {
        private readonly object[] _items;
        private int _head;
        private int _count;

        public Cirbuffer(int size)
        {
            _items = new object[size];
        }

        public void BufferWrite(object item)
        {
            lock (_items)
            {
                while (_count == _items.Length)
                {
                    Monitor.Wait(_items);
                }
                _items[(_head + _count) % _items.Length] = item;
                _count++;
                Monitor.PulseAll(_items);
            }
        }

        public object BufferRead()
        {
            lock (_items)
            {
                while (_count == 0)
                {
                    Monitor.Wait(_items);
                }
                object item = _items[_head];
                _items[_head] = null;
                _head = (_head + 1) % _items.Length;
                _count--;
                Monitor.PulseAll(_items);
                return item;
            }
        }
    }
}
