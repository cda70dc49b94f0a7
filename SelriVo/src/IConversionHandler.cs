/*
 * Declares two-way conversions between BxCommonInterface types such as Instrument,
 * RequireResultsNotes, User and Result and the SelriVo.Json types Checklist, ReqResultNote, Tester
 * and Json.Result. It also declares helpers that build ids and ResultListItem entries from
 * checklists.
 */
using BxCommonInterface;
using SelriVo.Json;
using System;
using System.Collections.Generic;

namespace SelriVo
{
    public interface IConversionHandler
    {
        Checklist CiInstrumentToDtoChecklist(Instrument instr);

        ReqResultNote CiReqResultNoteToDtoReqResultNote(RequireResultsNotes resultNotes);

        BxCommonInterface.Result DtoResultToCiResult(
            Checklist checklist,
            List<Json.Result> results);

        Instrument DtoChecklistToInstrument(Checklist checklist);
        CheckListRepeat DtoResultToCiRepeat(Json.Result dtoResult);
        CheckStatuses DtoStatustoCiStatus(string status);

        RequireResultsNotes DtoResultNoteToCiResultNote(ReqResultNote resNote);

        List<ResultListItem> DtoResultsToCiResultListItems(
           List<Checklist> checklists,
            List<Json.Result> results);

        string GenerateId(Checklist checklist);

        ResultListItem GenerateResultListItem(
            Checklist checklist,
            int resultCount);

        /// <summary>
        /// Timestamps are plain int values here, while the reverse conversion takes int? so callers
        /// can pass a missing value.
        /// </summary>
        int DateTimeToUnixTimestamp(DateTime date);

        DateTime UnixTimestampToDateTime(int? timestamp);

        Tester CiUserToDtoTester(User user);

        User DtoTesterToCiUser(Tester tester);
    }
}
