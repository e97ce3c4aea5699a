/*
 * Keeps items in a first-in, first-out linked list, locking the list object for each change. Add
 * appends at the tail. First returns the head without removing it. Remove deletes the earliest
 * entry whose text matches. Consumers peek with First, then Remove once the item is handled.
 */
using System.Collections.Generic;

namespace TALTALOR.Common.Base.Messages
{
    public class CommandRepository<T>
    {
        protected LinkedList<T> Queue = new LinkedList<T>();

        public CommandRepository()
        {
        }

        ~CommandRepository()
        {
            RemoveAll();
        }

        public int Size
        {
            get
            {
                return Queue.Count;
            }
        }

        public bool Add(T command)
        {
            // Null is refused with false, so the list never holds null.
            if (command == null)
                return false;

            lock (Queue)
            {
                Queue.AddLast(command);
                return true;
            }
        }

        public bool Remove(T command)
        {
            if (command == null)
                return false;

            lock (Queue)
            {
                for (LinkedListNode<T> node = Queue.First; node != null; node = node.Next)
                {
                    // Matches by ToString text, not by reference, so entries with equal text are
                    // interchangeable and the one nearest the head goes.
                    if (command.ToString() == node.Value.ToString())
                    {
                        Queue.Remove(node);
                        return true;
                    }
                }
                return false;
            }
        }

        public void RemoveAll()
        {
            lock (Queue)
            {
                Queue.Clear();
            }
        }

        public T First()
        {
            lock (Queue)
            {
                LinkedListNode<T> node = Queue.First;
                // An empty list gives default(T), which is null for reference types.
                if (node == null) return default(T);
                return node.Value;
            }
        }
    }
}
