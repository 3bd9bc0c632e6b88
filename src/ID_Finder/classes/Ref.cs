/*
 * Routes reads and writes of Value through a getter and setter, so a value held elsewhere, such as
 * an array cell, can be handed around.
 */
using System;
namespace ID_Finder
{
    class Ref<T>
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        public Ref(Func<T> getter, Action<T> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }
        public T Value
        {
            get { return getter(); }
            set { setter(value); }
        }
    }
}
