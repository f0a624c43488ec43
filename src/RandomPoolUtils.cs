using System.Collections.Generic;

public static class RandomPoolUtils
{
    // Weighted draw with the given random, so a seed always draws the same; default for an empty pool.
    public static T DrawElementFromPool<TElem, T>(System.Random random, List<TElem> pool) where TElem : PoolElement<T>
    {
        double total = 0;
        foreach (TElem elem in pool)
        {
            total += elem.weight;
        }

        double draw = random.NextDouble() * total;
        foreach (TElem elem in pool)
        {
            if (draw < elem.weight)
            {
                return elem.element;
            }
            draw -= elem.weight;
        }
        return default(T);
    }

    public static RandomSpawnable DrawElementFromPool(System.Random random, List<SpawnablePoolElement> pool)
    {
        return DrawElementFromPool<SpawnablePoolElement, RandomSpawnable>(random, pool);
    }
}
