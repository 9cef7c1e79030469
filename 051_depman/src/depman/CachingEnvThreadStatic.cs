/*
 * Per-thread switch for CachingEnv caching, false on any thread until set.
 */
using System;

using depman;

namespace depman
{
    class CachingEnvThreadStatic
    {
        [ThreadStatic]
        public static bool s_cache_deps;

    };
};
