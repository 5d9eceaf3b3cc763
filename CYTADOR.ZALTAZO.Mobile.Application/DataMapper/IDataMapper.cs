/*
 * Declares mapping a source object to a destination type.
 */
using AutoMapper;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public interface IDataMapper
    {
        TDes Map<TSource, TDes>(TSource source);
        TDes Map<TDes>(object source);
    }
}
