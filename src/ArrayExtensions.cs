using System.Linq;

public static class ArrayExtensions
{
    // Half of length from data from index, then half from other from the same index.
    public static T[] SubArray<T>(this T[] data, T[] other, int index, int length)
    {
        return data.Skip(index).Take(length / 2).Concat(other.Skip(index).Take(length / 2)).ToArray();
    }

    // Half of count distinct items picked at random from each array.
    public static T[] RandomArray<T>(this T[] data, T[] other, int count)
    {
        return Pick(data, count / 2).Concat(Pick(other, count / 2)).ToArray();
    }

    private static T[] Pick<T>(T[] items, int count)
    {
        T[] picked = (T[])items.Clone();
        for (int i = 0; i < count; i++)
        {
            int r = UnityEngine.Random.Range(i, picked.Length);
            T tmp = picked[i];
            picked[i] = picked[r];
            picked[r] = tmp;
        }
        return picked.Take(count).ToArray();
    }
}
