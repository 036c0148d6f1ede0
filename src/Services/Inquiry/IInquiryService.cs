/*
 * Asynchronous inquiry operations. Create and update take an InquiryPostModel, while delete and
 * detail use InquiryModel or an ID. Lists are searched with skip and take, and activities are
 * added by inquiry ID. Categories come from DownloadInquiryCategoryList or GetInquiryCategoryList,
 * whose refresh flag defaults to false.
 */
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Inquiry;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Inquiry;

public interface IInquiryService
{
    Task<bool> CreateInquiry(InquiryPostModel inquiry);

    Task<bool> DeleteInquiry(InquiryModel inquiry);

    Task<InquiryModel> GetInquiryDetail(int inquiryID);

    Task<IEnumerable<InquiryModel>> GetInquiryList(
        string searchValue,
        int skip,
        int take);

    Task<bool> UpdateInquiry(InquiryPostModel inquiry);

    Task<bool> CreateInquiryActivity(int inquiryID, string activityType, string content);

    Task<IEnumerable<CategoryModel>> DownloadInquiryCategoryList();

    Task<IEnumerable<CategoryModel>> GetInquiryCategoryList(bool refresh = false);

}
