// Stand-in for the SqlSugar library's query builder, which no package registry serves: the
// conditions given to Where are joined with AND; First gives null when no row matches.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SqlSugar
{
    public interface ISugarQueryable<T>
    {
        ISugarQueryable<T> Where(Expression<Func<T, bool>> where);
        T First();
        List<T> ToList();
    }
}
