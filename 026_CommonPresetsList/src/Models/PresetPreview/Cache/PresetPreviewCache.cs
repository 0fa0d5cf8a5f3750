/*
 * Maps preview keys to images with an optional capacity. When the cache is full, adding a new key
 * evicts the earliest-added key first. Updating an existing key replaces its value but keeps its
 * place in the eviction order.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview.Cache;

public class PresetPreviewCache
{
    private readonly ConcurrentDictionary<string, ICommonImageInfo> _dictionary;
    private readonly Queue<string> _keys;
    private readonly int? _capacity;

    public PresetPreviewCache(int? capacity = null)
    {
        _keys = new Queue<string>();
        _capacity = capacity;
        _dictionary = new ConcurrentDictionary<string, ICommonImageInfo>();
    }

    public void Add(string key, ICommonImageInfo value)
    {
        var isNewKey = !_dictionary.ContainsKey(key);
        // Example: with capacity 51 and 51 entries, adding a 52nd distinct key removes the oldest.
        // With no capacity the cache only grows until Clear.
        if (isNewKey && _capacity.HasValue && _dictionary.Count == _capacity.Value)
        {
            var keyToRemove = _keys.Dequeue();
            _dictionary.Remove(keyToRemove, out var _);
        }

        _dictionary.AddOrUpdate(key, value, (_, _) => value);
        if (isNewKey)
        {
            _keys.Enqueue(key);
        }
    }

    public bool TryGetValue(string key, out ICommonImageInfo value)
    {
        return _dictionary.TryGetValue(key, out value);
    }

    public void Clear()
    {
        _dictionary.Clear();
        _keys.Clear();
    }
}
