/*
 * Implements a prelude of list, tuple, vector, numeric and boolean helpers for a runtime with
 * these conventions: a list is a chain of Cons cells (head in Field1, tail in Field2) ending in
 * null, false is null and true is True.singleton, a tuple is an object array, and an optional
 * value is null or a Just. The static constructor wraps many of the methods as runtime Function
 * values held in static fields. It then calls Update, which builds derived values such as sum,
 * product, reverse, zip, unzip3, and and or by partly applying folds and zips to those fields.
 * Higher-order helpers such as all, any, elem, not_elem, concat_map and break build closures over
 * raw delegate fields. They also read the derived values, so they rely on the constructor having
 * filled every field first. Most list functions recurse once per element, so call depth grows with
 * list length.
 */
namespace MplPrelude
{
    using Mpl.Run;

    /// <summary>
    /// Fields typed object hold runtime Function values made with DelegateFunction.make. Fields
    /// typed System.Delegate hold plain delegates that serve only as the code of closures built
    /// with Function.closure.
    /// </summary>
    public class values
    {
        /// <summary>
        /// Wraps assign with arity 2 so foldl can call it with (target, assignment); set passes it
        /// as the folding function.
        /// </summary>
        public static object AssignFn;

        /// <summary>
        /// Plain delegate for StoreIntElement. update binds the target array into it, so foldl0
        /// only has to supply the running int index and each list element.
        /// </summary>
        public static System.Delegate StoreIntFn;

        public static object FoldrFn;

        public static object ZipTriplesFn;

        /// <summary>
        /// Set by Update to foldr applied to ZipTriples and a triple of empty lists. It still waits
        /// for a list of triples and turns it into a triple of lists.
        /// </summary>
        public static object UnzipTriplesResult;

        public static object ZipPairsFn;

        /// <summary>
        /// Same shape as UnzipTriplesResult, but for pairs: a list of pairs becomes a pair of
        /// lists.
        /// </summary>
        public static object UnzipPairsResult;

        public static object ZipWith3Fn;

        public static object MakeTripleFn;

        /// <summary>
        /// Set by Update to zip_with3 partly applied to MakeTriple, so calling it with three lists
        /// yields a list of three-element arrays.
        /// </summary>
        public static object ZipTriplesResult;

        public static object ZipWithFn;

        public static object MakePairFn;

        /// <summary>
        /// Set by Update to zip_with partly applied to MakePair; it waits for two lists and stops
        /// at the shorter one.
        /// </summary>
        public static object zip;

        public static object MinFn;

        public static object MaxFn;

        public static object FoldlFn;

        public static object MultiplyFn;

        /// <summary>
        /// A left fold of MultiplyInts seeded with 1, so the product of an empty list is 1.
        /// </summary>
        public static object product;

        public static object AddFn;

        /// <summary>
        /// A left fold of AddInts seeded with 0, so the sum of an empty list is 0.
        /// </summary>
        public static object sum;

        public static object FlipFn;

        public static object ConsFn;

        /// <summary>
        /// A left fold that conses each element onto the accumulator, which starts as the empty
        /// list. Each element lands in front of the earlier ones, so the result is reversed.
        /// </summary>
        public static object reverse;

        public static object SpanFn;

        /// <summary>
        /// Plain delegate for ApplyNot; break binds a predicate into it to get that predicate's
        /// negation.
        /// </summary>
        public static System.Delegate NotFn;

        public static object AppendFn;

        public static object MapFn;

        public static System.Delegate ConcatMapFn;

        public static object AndRefFn;

        /// <summary>
        /// A right fold over a list of booleans, seeded with True.singleton. ApplyAndPredicate
        /// reads this field at call time, so all works only after Update has set it.
        /// </summary>
        public static object and;

        public static System.Delegate AllFn;

        public static System.Delegate NotElemFn;

        public static object OrRefFn;

        /// <summary>
        /// A right fold using Primitive.or_ref, seeded with null (false), so an empty list yields
        /// false. ApplyOrPredicate calls it to implement any.
        /// </summary>
        public static object OrResult;

        public static System.Delegate AnyFn;

        public static System.Delegate ElemFn;

        /// <summary>
        /// Builds every derived value from the current function fields. The fields are public, so
        /// if one of them is replaced, calling Update again rebuilds the derived values from the
        /// new functions.
        /// </summary>
        public static void Update()
        {
            // Trace for one triple: ZipTriples([1,2,3], [null,null,null]) gives [Cons(1,null),
            // Cons(2,null), Cons(3,null)]. Each further triple prepends its parts to the three
            // lists.
            UnzipTriplesResult = ((Function)FoldrFn).Call_2<object, object, object>(ZipTriplesFn, new object[] { null, null, null });
            UnzipPairsResult = ((Function)FoldrFn).Call_2<object, object, object>(ZipPairsFn, new object[] { null, null });
            ZipTriplesResult = ((Function)ZipWith3Fn).Call_1<object, object>(MakeTripleFn);
            zip = ((Function)ZipWithFn).Call_1<object, object>(MakePairFn);
            product = ((Function)FoldlFn).Call_2<object, object, object>(MultiplyFn, 1);
            sum = ((Function)FoldlFn).Call_2<object, object, object>(AddFn, 0);
            // Flip turns MakeCons into (acc, x) -> Cons(x, acc). For [1,2]: Cons(1,null) gives
            // [1], then Cons(2,[1]) gives [2,1].
            reverse = ((Function)FoldlFn).Call_2<object, object, object>(((Function)FlipFn).Call_1<object, object>(ConsFn), null);
            // foldr returns its seed for an empty list, so and of an empty list is true and or of
            // an empty list is false.
            and = ((Function)FoldrFn).Call_2<object, object, object>(AndRefFn, True.singleton);
            OrResult = ((Function)FoldrFn).Call_2<object, object, object>(OrRefFn, null);
        }

        /// <summary>
        /// Walks an array left to right, threading a state value through step. It keeps every
        /// non-null item step produces and returns a pair of (an MplVec built from the count and
        /// the item buffer, the final state).
        /// </summary>
        public static object CollectSomeIntoArray(object step, object state, object source)
        {
            int sourceLength = ((System.Array)source).Length;
            // The buffer is sized to the full source length because at most one item comes from
            // each element. Only the first count slots get filled.
            object items = new object[sourceLength];
            int count = 0;
            object current = state;
            for (int index = 0; index != sourceLength; index++)
            {
                // step receives (element, current state) and must return a two-element array: an
                // item or null, then the next state.
                object[] result = (object[])((Function)step).Call_2<object, object, object>(((object[])source)[index], current);
                object item = result[0];
                // A null item means "no output for this element". The state still advances below
                // either way.
                if (item != null)
                {
                    ((object[])items)[count] = item;
                    count++;
                }
                current = result[1];
            }
            return new object[] { new MplVec(count, items), current };
        }

        /// <summary>
        /// Returns an object array of count copies of value; count 0 gives an empty array. The same
        /// reference is stored in every slot, so nothing is copied.
        /// </summary>
        public static object replicateV(object value, int count)
        {
            object[] items = new object[count];
            for (int index = count - 1; index >= 0; index--)
            {
                items[index] = value;
            }
            return items;
        }

        /// <summary>
        /// Despite its name, converts an array into a Cons list with the elements in the same
        /// order; an empty array gives null.
        /// </summary>
        public static object VectorFromList(object source)
        {
            object result = null;
            // Going from the last index down lets each new Cons wrap the list built so far. For
            // ["a","b"]: first Cons("b",null), then Cons("a",Cons("b",null)).
            for (int index = ((System.Array)source).Length - 1; index >= 0; index--)
            {
                result = new Cons(((object[])source)[index], result);
            }
            return result;
        }

        public static object vector_f8(object list)
        {
            return BuildDoubleVector(0, list);
        }

        /// <summary>
        /// Recurses to the end of the list, counting cells in index, then allocates a double array
        /// of exactly that length. Each frame then stores its head at its own index while
        /// unwinding. For [1.5, 2.5]: the depth-2 call allocates double[2], index 1 gets 2.5, then
        /// index 0 gets 1.5.
        /// </summary>
        public static object BuildDoubleVector(int index, object list)
        {
            if (list == null)
            {
                return new double[index];
            }
            var cell = (Cons)list;
            // The unboxing cast needs each element to be a boxed double; a boxed int here throws
            // InvalidCastException.
            double item = (double)cell.Field1;
            object result = BuildDoubleVector(index + 1, cell.Field2);
            ((double[])result)[index] = item;
            return result;
        }

        public static object vector_i4(object list)
        {
            return BuildIntVector(0, list);
        }

        /// <summary>
        /// Same length-then-fill recursion as BuildDoubleVector, but for boxed ints into an int
        /// array.
        /// </summary>
        public static object BuildIntVector(int index, object list)
        {
            if (list == null)
            {
                return new int[index];
            }
            var cell = (Cons)list;
            int item = (int)cell.Field1;
            object result = BuildIntVector(index + 1, cell.Field2);
            ((int[])result)[index] = item;
            return result;
        }

        /// <summary>
        /// Stores one Assignment's Value at its Number slot in the target array and returns the
        /// same array, so foldl can keep using it as the accumulator.
        /// </summary>
        public static object assign(object target, object assignment)
        {
            var entry = (Assignment)assignment;
            ((object[])target)[entry.Number] = entry.Value;
            return target;
        }

        /// <summary>
        /// Left fold: calls fn(accumulator, head) and recurses on the tail with that result. It
        /// returns the accumulator once the list is null, so an empty list gives the seed
        /// unchanged.
        /// </summary>
        public static object foldl(object fn, object accumulator, object list)
        {
            if (list == null)
            {
                return accumulator;
            }
            var cell = (Cons)list;
            return foldl(fn, ((Function)fn).Call_2<object, object, object>(accumulator, cell.Field1), cell.Field2);
        }

        /// <summary>
        /// Applies each assignment in list order to target, changing it in place. If two
        /// assignments share a Number, the later one wins.
        /// </summary>
        public static object @set(object target, object assignments)
        {
            return foldl(AssignFn, target, assignments);
        }

        /// <summary>
        /// Allocates a fresh object array of size slots, all null, then fills it from the
        /// assignment list. A Number outside 0..size-1 throws IndexOutOfRangeException.
        /// </summary>
        public static object array(int size, object assignments)
        {
            return @set(new object[size], assignments);
        }

        /// <summary>
        /// foldl with an unboxed int accumulator. fn is called through Call_2 with an int first
        /// argument and returns an int.
        /// </summary>
        public static int foldl0(object fn, int accumulator, object list)
        {
            if (list == null)
            {
                return accumulator;
            }
            var cell = (Cons)list;
            return foldl0(fn, ((Function)fn).Call_2<int, int, object>(accumulator, cell.Field1), cell.Field2);
        }

        /// <summary>
        /// Writes the list's elements into target at indices 0, 1, 2, and so on, and returns the
        /// element count. StoreIntElement returns index + 1, and that becomes the next accumulator.
        /// </summary>
        public static int update(object target, object list)
        {
            return foldl0(Function.closure<object>(StoreIntFn, target, 3), 0, list);
        }

        /// <summary>
        /// Stores value at index and returns the next free index, which lets a fold use the index
        /// as its running counter.
        /// </summary>
        public static int StoreIntElement(object target, int index, object value)
        {
            ((object[])target)[index] = value;
            return index + 1;
        }

        /// <summary>
        /// Allocates size slots and copies the list into them from index 0. The count that update
        /// returns is not used. A list longer than size throws IndexOutOfRangeException.
        /// </summary>
        public static object clr_vec(int size, object list)
        {
            object result = new object[size];
            update(result, list);
            return result;
        }

        /// <summary>
        /// The index arrives boxed and must be a boxed int. The same array comes back after being
        /// changed in place.
        /// </summary>
        public static object StoreAt(object target, object index, object value)
        {
            int position = (int)index;
            ((object[])target)[position] = value;
            return target;
        }

        public static object LoadAt(object source, object index)
        {
            int position = (int)index;
            return ((object[])source)[position];
        }

        /// <summary>
        /// Works for any array type, including the double and int arrays made by vector_f8 and
        /// vector_i4; the length comes back boxed.
        /// </summary>
        public static object vlength(object source)
        {
            return ((System.Array)source).Length;
        }

        public static object valloc(object size)
        {
            int count = (int)size;
            return new object[count];
        }

        public static object vector(object list)
        {
            return BuildObjectVector(0, list);
        }

        /// <summary>
        /// Same length-then-fill recursion as BuildDoubleVector, but elements are stored as they
        /// are, without unboxing.
        /// </summary>
        public static object BuildObjectVector(int index, object list)
        {
            if (list == null)
            {
                return new object[index];
            }
            var cell = (Cons)list;
            object result = BuildObjectVector(index + 1, cell.Field2);
            ((object[])result)[index] = cell.Field1;
            return result;
        }

        public static object tup2vec_1(object value)
        {
            return new object[] { value };
        }

        /// <summary>
        /// The argument is ignored; the result is always a new empty object array.
        /// </summary>
        public static object tup2vec_0(object unit)
        {
            return new object[0];
        }

        /// <summary>
        /// Right fold: the tail is folded first, then fn(head, folded tail) is applied. So fn meets
        /// elements from the last to the first, and one stack frame is used per element.
        /// </summary>
        public static object foldr(object fn, object seed, object list)
        {
            if (list == null)
            {
                return seed;
            }
            var cell = (Cons)list;
            return ((Function)fn).Call_2<object, object, object>(cell.Field1, foldr(fn, seed, cell.Field2));
        }

        /// <summary>
        /// Step function for unzip3: takes one triple and the three lists built so far, and
        /// prepends each triple component to its matching list.
        /// </summary>
        public static object ZipTriples(object triple, object lists)
        {
            object[] items = (object[])triple;
            object[] tails = (object[])lists;
            return new object[] { new Cons(items[0], tails[0]), new Cons(items[1], tails[1]), new Cons(items[2], tails[2]) };
        }

        public static object ZipPairs(object pair, object lists)
        {
            object[] items = (object[])pair;
            object[] tails = (object[])lists;
            return new object[] { new Cons(items[0], tails[0]), new Cons(items[1], tails[1]) };
        }

        /// <summary>
        /// Applies fn to the heads of all three lists and recurses on the tails. It returns null as
        /// soon as any list runs out, so the result has the length of the shortest input.
        /// </summary>
        public static object zip_with3(object fn, object first, object second, object third)
        {
            if (first != null)
            {
                var firstCell = (Cons)first;
                if (second != null)
                {
                    var secondCell = (Cons)second;
                    if (third != null)
                    {
                        var thirdCell = (Cons)third;
                        return new Cons(((Function)fn).Call_3<object, object, object, object>(firstCell.Field1, secondCell.Field1, thirdCell.Field1), zip_with3(fn, firstCell.Field2, secondCell.Field2, thirdCell.Field2));
                    }
                }
            }
            return null;
        }

        public static object MakeTriple(object first, object second, object third)
        {
            return new object[] { first, second, third };
        }

        /// <summary>
        /// Two-list version of zip_with3: stops at the shorter list.
        /// </summary>
        public static object zip_with(object fn, object first, object second)
        {
            if (first != null)
            {
                var firstCell = (Cons)first;
                if (second != null)
                {
                    var secondCell = (Cons)second;
                    return new Cons(((Function)fn).Call_2<object, object, object>(firstCell.Field1, secondCell.Field1), zip_with(fn, firstCell.Field2, secondCell.Field2));
                }
            }
            return null;
        }

        public static object MakePair(object first, object second)
        {
            return new object[] { first, second };
        }

        /// <summary>
        /// Uses the first element as the seed of a left fold over the rest. An empty list is
        /// reported through AppException.Raise with a foldl1 message instead of being folded.
        /// </summary>
        public static object foldl1(object fn, object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.foldl1: empty list");
            }
            var cell = (Cons)list;
            return foldl(fn, cell.Field1, cell.Field2);
        }

        /// <summary>
        /// Compares two boxed ints and returns True.singleton when the first is smaller, otherwise
        /// null.
        /// </summary>
        public static object IsLess(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            if (!(left < right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// On a tie IsLess is false, so the second argument is returned.
        /// </summary>
        public static object min(object first, object second)
        {
            if (IsLess(first, second) != null)
            {
                return first;
            }
            return second;
        }

        /// <summary>
        /// The empty check here raises a message that names minimum before foldl1 could raise its
        /// own. For [3,1,2] the fold keeps 3, then 1, then 1.
        /// </summary>
        public static object minimum(object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.minimum: empty list");
            }
            return foldl1(MinFn, list);
        }

        public static object IsGreater(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            if (!(left > right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// On a tie IsGreater is false, so the second argument is returned.
        /// </summary>
        public static object max(object first, object second)
        {
            if (IsGreater(first, second) != null)
            {
                return first;
            }
            return second;
        }

        public static object maximum(object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.maximum: empty list");
            }
            return foldl1(MaxFn, list);
        }

        public static object MultiplyInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            return left * right;
        }

        public static object AddInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            return left + right;
        }

        public static object IsEqual(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            if (!(left == right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Searches a list of [key, value] pairs for the first key equal to the int key, and
        /// returns Just of its value. It returns null when no key matches, so earlier entries hide
        /// later duplicates.
        /// </summary>
        public static object lookup(object key, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            object[] entry = (object[])cell.Field1;
            if (IsEqual(key, entry[0]) != null)
            {
                return new Just(entry[1]);
            }
            return lookup(key, cell.Field2);
        }

        /// <summary>
        /// Calls fn with its two arguments swapped; reverse relies on this to put the accumulator
        /// second for MakeCons.
        /// </summary>
        public static object flip(object fn, object first, object second)
        {
            return ((Function)fn).Call_2<object, object, object>(second, first);
        }

        public static object MakeCons(object item, object list)
        {
            return new Cons(item, list);
        }

        /// <summary>
        /// Splits the list into [longest prefix where predicate holds, rest]. The tail is split
        /// first, and the result for each cell is then built from it. So the predicate is called on
        /// every element, including those after the first failure.
        /// </summary>
        public static object span(object predicate, object list)
        {
            if (list == null)
            {
                return new object[] { null, null };
            }
            var cell = (Cons)list;
            // For [1,2,5,3] with x<3, working from the end: 3 gives [null,[3]], 5 gives
            // [null,[5,3]], 2 gives [[2],[5,3]], and 1 gives [[1,2],[5,3]].
            object[] rest = (object[])span(predicate, cell.Field2);
            if (((Function)predicate).Call_1<object, object>(cell.Field1) != null)
            {
                return new object[] { new Cons(cell.Field1, rest[0]), rest[1] };
            }
            // A failing element throws away any prefix built from later elements and starts the
            // rest at this cell.
            return new object[] { null, list };
        }

        public static object not(object value)
        {
            if (value != null)
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Returns outer(inner(value)).
        /// </summary>
        public static object Compose(object outer, object inner, object value)
        {
            return ((Function)outer).Call_1<object, object>(((Function)inner).Call_1<object, object>(value));
        }

        /// <summary>
        /// Binds predicate into ApplyNot and partly applies span with it. The result is a function
        /// waiting for the list that splits at the first element where predicate holds.
        /// </summary>
        public static object @break(object predicate)
        {
            return ((Function)SpanFn).Call_1<object, object>(Function.closure<object>(NotFn, predicate, 2));
        }

        public static object ApplyNot(object predicate, object value)
        {
            return not(((Function)predicate).Call_1<object, object>(value));
        }

        /// <summary>
        /// Skips leading elements while predicate holds and returns the first failing cell as it
        /// is, so the returned list shares cells with the input.
        /// </summary>
        public static object drop_while(object predicate, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            if (((Function)predicate).Call_1<object, object>(cell.Field1) != null)
            {
                return drop_while(predicate, cell.Field2);
            }
            return list;
        }

        /// <summary>
        /// Copies leading elements while predicate holds. The first failure ends the result, and
        /// later matches are ignored.
        /// </summary>
        public static object take_while(object predicate, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            if (((Function)predicate).Call_1<object, object>(cell.Field1) != null)
            {
                return new Cons(cell.Field1, take_while(predicate, cell.Field2));
            }
            return null;
        }

        /// <summary>
        /// Returns True.singleton when the first int is less than or equal to the second. drop and
        /// take call it with 0 to test for a count of zero or less.
        /// </summary>
        public static object IsNonPositive(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            if (left > right)
            {
                return null;
            }
            return True.singleton;
        }

        public static object SubtractInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            return left - right;
        }

        /// <summary>
        /// A count of zero or less returns the list unchanged, and running out of cells returns
        /// null. For example, drop 2 [a,b,c] goes to drop 1 [b,c], then drop 0 [c], which gives
        /// [c].
        /// </summary>
        public static object drop(object count, object list)
        {
            if (IsNonPositive(count, 0) != null)
            {
                return list;
            }
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            return drop(SubtractInts(count, 1), cell.Field2);
        }

        /// <summary>
        /// Copies up to count leading cells. Zero, a negative count or an empty list ends the copy,
        /// so take 5 of a two-element list gives both elements.
        /// </summary>
        public static object take(object count, object list)
        {
            if (IsNonPositive(count, 0) != null)
            {
                return null;
            }
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            return new Cons(cell.Field1, take(SubtractInts(count, 1), cell.Field2));
        }

        /// <summary>
        /// Returns [take, drop] for the same count; the list is walked once by each of them.
        /// </summary>
        public static object split_at(object count, object list)
        {
            return new object[] { take(count, list), drop(count, list) };
        }

        /// <summary>
        /// Builds a list of count references to value. Zero gives the empty list, and a negative
        /// count falls through to the AppException.
        /// </summary>
        public static object replicate(object count, object value)
        {
            if ((int)count == 0)
            {
                return null;
            }
            if (IsGreater(count, 0) != null)
            {
                return new Cons(value, replicate(SubtractInts(count, 1), value));
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// Returns the list of right-fold results for every suffix, using the last element as the
        /// seed and giving null for an empty list. For (+) on [1,2,3]: [3], then [5,3], then
        /// [6,5,3].
        /// </summary>
        public static object scanr1(object fn, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            if (cell.Field2 == null)
            {
                return new Cons(cell.Field1, null);
            }
            object rest = scanr1(fn, cell.Field2);
            if (rest != null)
            {
                var restCell = (Cons)rest;
                return new Cons(((Function)fn).Call_2<object, object, object>(cell.Field1, restCell.Field1), rest);
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// Like scanr1 but seeded: for (+), 0 and [1,2]: the empty list gives [0], then [2,0], then
        /// [3,2,0]. The head of each result is the fold of that suffix.
        /// </summary>
        public static object scanr(object fn, object seed, object list)
        {
            if (list == null)
            {
                return new Cons(seed, null);
            }
            var cell = (Cons)list;
            object rest = scanr(fn, seed, cell.Field2);
            if (rest != null)
            {
                var restCell = (Cons)rest;
                return new Cons(((Function)fn).Call_2<object, object, object>(cell.Field1, restCell.Field1), rest);
            }
            throw new AppException("pattern match exception");
        }

        /// <summary>
        /// Right fold that uses the last element as the seed. A single-element list returns that
        /// element without calling fn, and an empty list raises.
        /// </summary>
        public static object foldr1(object fn, object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.foldr1: empty list");
            }
            var cell = (Cons)list;
            if (cell.Field2 == null)
            {
                return cell.Field1;
            }
            return ((Function)fn).Call_2<object, object, object>(cell.Field1, foldr1(fn, cell.Field2));
        }

        /// <summary>
        /// Emits the accumulator before applying fn, so the result is one longer than the list. For
        /// (+), 0 and [1,2]: [0,1,3].
        /// </summary>
        public static object scanl(object fn, object accumulator, object list)
        {
            if (list == null)
            {
                return new Cons(accumulator, null);
            }
            var cell = (Cons)list;
            return new Cons(accumulator, scanl(fn, ((Function)fn).Call_2<object, object, object>(accumulator, cell.Field1), cell.Field2));
        }

        /// <summary>
        /// Seeds scanl with the head. An empty list gives null here instead of raising.
        /// </summary>
        public static object scanl1(object fn, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            return scanl(fn, cell.Field1, cell.Field2);
        }

        public static object length(object list)
        {
            return LengthFrom(list, 0);
        }

        /// <summary>
        /// Counts cells, carrying the count in an int argument, and returns it once the list ends.
        /// </summary>
        public static int LengthFrom(object list, int count)
        {
            if (list == null)
            {
                return count;
            }
            var cell = (Cons)list;
            return LengthFrom(cell.Field2, count + 1);
        }

        public static object @null(object list)
        {
            if (list == null)
            {
                return True.singleton;
            }
            return null;
        }

        /// <summary>
        /// Copies every cell except the last. A one-element list gives null, and an empty list
        /// raises.
        /// </summary>
        public static object init(object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.init: empty list");
            }
            var cell = (Cons)list;
            if (cell.Field2 == null)
            {
                return null;
            }
            return new Cons(cell.Field1, init(cell.Field2));
        }

        /// <summary>
        /// Follows tails until the cell whose tail is null, and returns its head.
        /// </summary>
        public static object last(object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.last: empty list");
            }
            var cell = (Cons)list;
            if (cell.Field2 == null)
            {
                return cell.Field1;
            }
            return last(cell.Field2);
        }

        public static object tail(object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.tail: empty list");
            }
            var cell = (Cons)list;
            return cell.Field2;
        }

        public static object head(object list)
        {
            if (list == null)
            {
                return AppException.Raise("MplPrelude.head: empty list");
            }
            var cell = (Cons)list;
            return cell.Field1;
        }

        /// <summary>
        /// Copies every cell of first and links the last copy to second. Only the first list is
        /// copied; the cells of second become part of the result.
        /// </summary>
        public static object Append(object first, object second)
        {
            if (first == null)
            {
                return second;
            }
            var cell = (Cons)first;
            return new Cons(cell.Field1, Append(cell.Field2, second));
        }

        /// <summary>
        /// Right fold of Append over a list of lists with null as the seed, so each inner list is
        /// copied once and joined in order.
        /// </summary>
        public static object concat(object lists)
        {
            return foldr(AppendFn, null, lists);
        }

        public static object map(object fn, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            return new Cons(((Function)fn).Call_1<object, object>(cell.Field1), map(fn, cell.Field2));
        }

        /// <summary>
        /// Partly applies map to fn, then binds that mapped function into ConcatMapApply. The
        /// result is a function that waits for a list, maps fn over it, and concatenates the
        /// resulting lists.
        /// </summary>
        public static object concat_map(object fn)
        {
            object mapped = ((Function)MapFn).Call_1<object, object>(fn);
            return Function.closure<object>(ConcatMapFn, mapped, 2);
        }

        public static object ConcatMapApply(object mapped, object list)
        {
            return concat(((Function)mapped).Call_1<object, object>(list));
        }

        /// <summary>
        /// Keeps elements for which predicate returns anything other than null, in their original
        /// order.
        /// </summary>
        public static object filter(object predicate, object list)
        {
            if (list == null)
            {
                return null;
            }
            var cell = (Cons)list;
            if (((Function)predicate).Call_1<object, object>(cell.Field1) != null)
            {
                return new Cons(cell.Field1, filter(predicate, cell.Field2));
            }
            return filter(predicate, cell.Field2);
        }

        /// <summary>
        /// This and the math wrappers below unbox their argument as double. A boxed int throws
        /// InvalidCastException, and the result comes back as a boxed double.
        /// </summary>
        public static object tanh(object value)
        {
            double number = (double)value;
            return System.Math.Tanh(number);
        }

        public static object tan(object value)
        {
            double number = (double)value;
            return System.Math.Tan(number);
        }

        public static object sqrt(object value)
        {
            double number = (double)value;
            return System.Math.Sqrt(number);
        }

        public static object sinh(object value)
        {
            double number = (double)value;
            return System.Math.Sinh(number);
        }

        public static object sin(object value)
        {
            double number = (double)value;
            return System.Math.Sin(number);
        }

        /// <summary>
        /// Math.Sign returns an int, so the result is a boxed int (-1, 0 or 1) rather than a
        /// double; a NaN argument throws ArithmeticException.
        /// </summary>
        public static object sign(object value)
        {
            double number = (double)value;
            return System.Math.Sign(number);
        }

        /// <summary>
        /// Math.Round without a mode rounds halves to the nearest even value, so 2.5 gives 2.0 and
        /// 3.5 gives 4.0.
        /// </summary>
        public static object round(object value)
        {
            double number = (double)value;
            return System.Math.Round(number);
        }

        public static object pow(object value, object exponent)
        {
            double number = (double)value;
            double power = (double)exponent;
            return System.Math.Pow(number, power);
        }

        public static object log10(object value)
        {
            double number = (double)value;
            return System.Math.Log10(number);
        }

        /// <summary>
        /// Logarithm of value in the given base, using Math.Log(value, base); for example, logb 8.0
        /// 2.0 gives 3.0.
        /// </summary>
        public static object logb(object value, object logBase)
        {
            double number = (double)value;
            double baseNumber = (double)logBase;
            return System.Math.Log(number, baseNumber);
        }

        public static object log(object value)
        {
            double number = (double)value;
            return System.Math.Log(number);
        }

        public static object floor(object value)
        {
            double number = (double)value;
            return System.Math.Floor(number);
        }

        public static object exp(object value)
        {
            double number = (double)value;
            return System.Math.Exp(number);
        }

        public static object cos(object value)
        {
            double number = (double)value;
            return System.Math.Cos(number);
        }

        /// <summary>
        /// The first argument is the y coordinate and the second the x; atan2 1.0 1.0 gives pi/4.
        /// </summary>
        public static object atan2(object first, object second)
        {
            double y = (double)first;
            double x = (double)second;
            return System.Math.Atan2(y, x);
        }

        public static object atan(object value)
        {
            double number = (double)value;
            return System.Math.Atan(number);
        }

        public static object asin(object value)
        {
            double number = (double)value;
            return System.Math.Asin(number);
        }

        public static object acos(object value)
        {
            double number = (double)value;
            return System.Math.Acos(number);
        }

        /// <summary>
        /// The checked cast truncates toward zero (2.7 gives 2, -2.7 gives -2). NaN, infinities and
        /// values outside the int range throw OverflowException.
        /// </summary>
        public static object ToInt(object value)
        {
            double number = (double)value;
            return checked((int)number);
        }

        public static object ToDouble(object value)
        {
            int number = (int)value;
            return (double)number;
        }

        public static object NegateDouble(object value)
        {
            double number = (double)value;
            return -number;
        }

        public static object IsLessDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (!(left < right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Negates only values strictly below zero, so -0.0 and NaN are returned as they are.
        /// </summary>
        public static object AbsDouble(object value)
        {
            if (IsLessDouble(value, 0d) != null)
            {
                return NegateDouble(value);
            }
            return value;
        }

        /// <summary>
        /// Returns the second argument on ties and whenever a NaN makes the comparison false.
        /// </summary>
        public static object MinDouble(object first, object second)
        {
            if (IsLessDouble(first, second) != null)
            {
                return first;
            }
            return second;
        }

        public static object IsGreaterDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (!(left > right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Returns the second argument on ties and whenever a NaN makes the comparison false.
        /// </summary>
        public static object MaxDouble(object first, object second)
        {
            if (IsGreaterDouble(first, second) != null)
            {
                return first;
            }
            return second;
        }

        public static object neg(object value)
        {
            int number = (int)value;
            return -number;
        }

        /// <summary>
        /// Negates only values below zero; non-negative ints come back as the same boxed object.
        /// </summary>
        public static object abs(object value)
        {
            if (IsLess(value, 0) != null)
            {
                return neg(value);
            }
            return value;
        }

        /// <summary>
        /// C# remainder takes the sign of the dividend, so -7 % 3 gives -1. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static object RemainderInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            return left % right;
        }

        /// <summary>
        /// Euclid's algorithm on absolute values; only the case of two zeros is raised as an error.
        /// gcd 5 0 gives 5, because the loop never runs.
        /// </summary>
        public static object gcd(object first, object second)
        {
            if ((int)first == 0)
            {
                if ((int)second == 0)
                {
                    return AppException.Raise("MplPrelude.gcd: gcd 0 0 is undefined");
                }
            }
            object current = abs(first);
            object divisor = abs(second);
            // Trace for 12 and 18: divisor 18 becomes 12 % 18 = 12 with current 18. Then divisor
            // 18 % 12 = 6 with current 12, then 12 % 6 = 0 with current 6, so the result is 6.
            while ((int)divisor != 0)
            {
                object previous = divisor;
                divisor = RemainderInts(current, divisor);
                current = previous;
            }
            return current;
        }

        public static object QuotientInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            return left / right;
        }

        /// <summary>
        /// Returns 0 if either input is 0, which also avoids the error gcd raises for two zeros.
        /// </summary>
        public static object lcm(object first, object second)
        {
            if ((int)second == 0)
            {
                return 0;
            }
            if ((int)first == 0)
            {
                return 0;
            }
            // Dividing by the gcd before multiplying keeps the intermediate value small. For 4 and
            // 6: gcd 2, 4 / 2 = 2, 2 * 6 = 12, and abs of that is 12.
            return abs(MultiplyInts(QuotientInts(first, gcd(first, second)), second));
        }

        /// <summary>
        /// Tests the remainder against 0 rather than 1, so negative odd numbers count too: -3 % 2
        /// is -1, which is not 0.
        /// </summary>
        public static object odd(object value)
        {
            return IsNotEqualInts(RemainderInts(value, 2), 0);
        }

        public static object even(object value)
        {
            return IsEqual(RemainderInts(value, 2), 0);
        }

        /// <summary>
        /// Any value that is not a Left is cast to Right; other types throw InvalidCastException.
        /// </summary>
        public static object either(object onLeft, object onRight, object value)
        {
            if (value is Left)
            {
                var leftValue = (Left)value;
                return ((Function)onLeft).Call_1<object, object>(leftValue.Content);
            }
            var rightValue = (Right)value;
            return ((Function)onRight).Call_1<object, object>(rightValue.Content);
        }

        /// <summary>
        /// null stands for an absent value and returns the default without calling fn; otherwise fn
        /// is applied to the Just's content.
        /// </summary>
        public static object maybe(object defaultValue, object fn, object option)
        {
            if (option == null)
            {
                return defaultValue;
            }
            var just = (Just)option;
            return ((Function)fn).Call_1<object, object>(just.Content);
        }

        /// <summary>
        /// True when exactly one argument is non-null, since any non-null value counts as true.
        /// </summary>
        public static object xor(object first, object second)
        {
            if (first == null)
            {
                if (second != null)
                {
                    return True.singleton;
                }
                return null;
            }
            if (second == null)
            {
                return True.singleton;
            }
            return null;
        }

        /// <summary>
        /// Applies step until predicate holds, checking before each step, so a value that already
        /// satisfies predicate is returned without calling step. Each step adds a recursive call.
        /// </summary>
        public static object until(object predicate, object step, object value)
        {
            if (((Function)predicate).Call_1<object, object>(value) != null)
            {
                return value;
            }
            return until(predicate, step, ((Function)step).Call_1<object, object>(value));
        }

        /// <summary>
        /// Returns value unchanged; the second argument is ignored.
        /// </summary>
        public static object as_type_of(object value, object typeSample)
        {
            return value;
        }

        public static object uncurry(object fn, object pair)
        {
            object[] items = (object[])pair;
            return ((Function)fn).Call_2<object, object, object>(items[0], items[1]);
        }

        /// <summary>
        /// Packs the two arguments into a two-element array and passes it to fn as a single pair.
        /// </summary>
        public static object curry(object fn, object first, object second)
        {
            return ((Function)fn).Call_1<object, object>(new object[] { first, second });
        }

        public static object swap(object pair)
        {
            object[] items = (object[])pair;
            return new object[] { items[1], items[0] };
        }

        public static object snd(object pair)
        {
            object[] items = (object[])pair;
            return items[1];
        }

        public static object fst(object pair)
        {
            object[] items = (object[])pair;
            return items[0];
        }

        public static object @const(object value, object ignored)
        {
            return value;
        }

        public static object id(object value)
        {
            return value;
        }

        /// <summary>
        /// Maps predicate over a list and folds the booleans with the derived and field; the result
        /// is a closure waiting for the list.
        /// </summary>
        public static object all(object predicate)
        {
            object mapped = ((Function)MapFn).Call_1<object, object>(predicate);
            return Function.closure<object>(AllFn, mapped, 2);
        }

        /// <summary>
        /// Reads the static and field at call time, so it needs Update to have run already.
        /// </summary>
        public static object ApplyAndPredicate(object mapped, object list)
        {
            return ((Function)and).Call_1<object, object>(((Function)mapped).Call_1<object, object>(list));
        }

        public static object IsNotEqualInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            if (left == right)
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Binds value as the first argument of FlippedNotEqual, so each element is tested as
        /// element != value. all then requires this for every element, which is true for an empty
        /// list.
        /// </summary>
        public static object not_elem(object value)
        {
            return all(Function.closure<object>(NotElemFn, value, 2));
        }

        public static object FlippedNotEqual(object first, object second)
        {
            return IsNotEqualInts(second, first);
        }

        /// <summary>
        /// Like all but folds the mapped booleans with OrResult, so an empty list gives false.
        /// </summary>
        public static object any(object predicate)
        {
            object mapped = ((Function)MapFn).Call_1<object, object>(predicate);
            return Function.closure<object>(AnyFn, mapped, 2);
        }

        public static object ApplyOrPredicate(object mapped, object list)
        {
            return ((Function)OrResult).Call_1<object, object>(((Function)mapped).Call_1<object, object>(list));
        }

        /// <summary>
        /// Binds value into FlippedEqual and asks any whether some element equals it as an int.
        /// </summary>
        public static object elem(object value)
        {
            return any(Function.closure<object>(ElemFn, value, 2));
        }

        public static object FlippedEqual(object first, object second)
        {
            return IsEqual(second, first);
        }

        /// <summary>
        /// Like the other double comparisons below, this returns null when either argument is NaN,
        /// because every ordered comparison with NaN is false.
        /// </summary>
        public static object GreaterOrEqualDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (!(left >= right))
            {
                return null;
            }
            return True.singleton;
        }

        public static object LessOrEqualDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (!(left <= right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Unlike the other comparisons, NaN gives True.singleton here, because NaN == NaN is
        /// false.
        /// </summary>
        public static object NotEqualDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (left == right)
            {
                return null;
            }
            return True.singleton;
        }

        public static object EqualDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (!(left == right))
            {
                return null;
            }
            return True.singleton;
        }

        /// <summary>
        /// Returns True.singleton unless first &lt; second, so equal ints count as true.
        /// </summary>
        public static object GreaterOrEqualInts(object first, object second)
        {
            int left = (int)first;
            int right = (int)second;
            if (left < right)
            {
                return null;
            }
            return True.singleton;
        }

        public static object LessThanDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            if (!(left < right))
            {
                return null;
            }
            return True.singleton;
        }

        public static object SubtractDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            return left - right;
        }

        public static object AddDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            return left + right;
        }

        /// <summary>
        /// Double division that does not return a non-finite result: the quotient is checked with
        /// IsFinite, and a failed check throws OverflowException instead.
        /// </summary>
        public static object DivideDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            double quotient = left / right;
            if (!Lorrevex.Utilities.IsFinite(quotient))
            {
                throw new System.OverflowException();
            }
            return quotient;
        }

        public static object MultiplyDouble(object first, object second)
        {
            double left = (double)first;
            double right = (double)second;
            return left * right;
        }

        /// <summary>
        /// Zero-based list indexing. A negative index is raised before the list is touched, and
        /// running out of cells raises "index too large". For [a,b,c] and 2: [b,c] with 1, then [c]
        /// with 0, which returns c.
        /// </summary>
        public static object IndexAt(object list, object index)
        {
            if (IsLess(index, 0) != null)
            {
                return AppException.Raise("MplPrelude.!!: negative index");
            }
            if (list == null)
            {
                return AppException.Raise("MplPrelude.!!: index too large");
            }
            var cell = (Cons)list;
            if ((int)index == 0)
            {
                return cell.Field1;
            }
            return IndexAt(cell.Field2, SubtractInts(index, 1));
        }

        /// <summary>
        /// Runs before any static member of the class is used. It fills every function field before
        /// calling Update, which reads them.
        /// </summary>
        static values()
        {
            // The number passed to DelegateFunction.make matches the delegate's parameter count.
            // Update partly applies several of these functions by calling them with fewer
            // arguments.
            AssignFn = DelegateFunction.make(new F<object, object, object>(assign), 2);
            // Stored as a plain delegate, not a Function, because update only uses it through
            // Function.closure with its target bound.
            StoreIntFn = new F<int, object, int, object>(StoreIntElement);
            FoldrFn = DelegateFunction.make(new F<object, object, object, object>(foldr), 3);
            ZipTriplesFn = DelegateFunction.make(new F<object, object, object>(ZipTriples), 2);
            ZipPairsFn = DelegateFunction.make(new F<object, object, object>(ZipPairs), 2);
            ZipWith3Fn = DelegateFunction.make(new F<object, object, object, object, object>(zip_with3), 4);
            MakeTripleFn = DelegateFunction.make(new F<object, object, object, object>(MakeTriple), 3);
            ZipWithFn = DelegateFunction.make(new F<object, object, object, object>(zip_with), 3);
            MakePairFn = DelegateFunction.make(new F<object, object, object>(MakePair), 2);
            MinFn = DelegateFunction.make(new F<object, object, object>(min), 2);
            MaxFn = DelegateFunction.make(new F<object, object, object>(max), 2);
            FoldlFn = DelegateFunction.make(new F<object, object, object, object>(foldl), 3);
            MultiplyFn = DelegateFunction.make(new F<object, object, object>(MultiplyInts), 2);
            AddFn = DelegateFunction.make(new F<object, object, object>(AddInts), 2);
            FlipFn = DelegateFunction.make(new F<object, object, object, object>(flip), 3);
            ConsFn = DelegateFunction.make(new F<object, object, object>(MakeCons), 2);
            SpanFn = DelegateFunction.make(new F<object, object, object>(span), 2);
            NotFn = new F<object, object, object>(ApplyNot);
            AppendFn = DelegateFunction.make(new F<object, object, object>(Append), 2);
            MapFn = DelegateFunction.make(new F<object, object, object>(map), 2);
            ConcatMapFn = new F<object, object, object>(ConcatMapApply);
            AndRefFn = DelegateFunction.make(new F<object, object, object>(Primitive.and_ref), 2);
            AllFn = new F<object, object, object>(ApplyAndPredicate);
            NotElemFn = new F<object, object, object>(FlippedNotEqual);
            OrRefFn = DelegateFunction.make(new F<object, object, object>(Primitive.or_ref), 2);
            AnyFn = new F<object, object, object>(ApplyOrPredicate);
            ElemFn = new F<object, object, object>(FlippedEqual);
            // Must stay last: the derived values are computed from the function fields assigned
            // above.
            Update();
        }
    }
}
