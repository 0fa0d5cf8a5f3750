/*
 * Builds 500px endpoint addresses from a settable host, supplies sorted category and privacy
 * choices, and uploads a photo in two requests. TryUploadImageToServer first posts the photo's
 * metadata, signed with OAuth 1 HMAC-SHA1; only if that succeeds does it read a presigned address
 * and form fields from the reply and post the file bytes there as multipart data. The result is
 * true only when both requests succeed. ApiHost is shared static state, so changing it redirects
 * every derived address.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Helpers;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;
using Common.Sharing.DataModels;
using Common.Sharing.Enums;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Authenticators.OAuth;
using SmugMug.NET;

namespace Common.Sharing.Helpers
{
    public static class FiveHundredPxAPIHelper
    {
        /// <summary>
        /// Local time with a colon-separated UTC offset, used for taken_at.
        /// </summary>
        private const string FullDateTimeStringFormat = "yyyy-MM-ddTHH:mm:sszzz";
        public static string OAuthVersion => "1.0";
        /// <summary>
        /// The service host every address below starts with; a setting may point it elsewhere.
        /// </summary>
        public static string ApiHost { get; set; } = "https://api.500px.com";
        public static string RequestUrl => ApiHost + "/v1/oauth/request_token";
        public static string AuthorizeUrl => ApiHost + "/v1/oauth/authorize";
        public static string AccessUrl => ApiHost + "/v1/oauth/access_token";
        public static string PostPhotoUrl => ApiHost + "/v1/photos";

        /// <summary>
        /// Builds one CategoryDataModel per enum value and description pair, then sorts by
        /// translated title rather than by enum value.
        /// </summary>
        public static List<CategoryDataModel> Get500PxCategories() =>
           EnumExtensions.GetEnumValuesWithDescription<FiveHundredPxCategoriesEnum>()
           .Select(x => new CategoryDataModel(x.Key, x.Value))
           .OrderBy(x => x.Title)
           .ToList();

        public static List<PrivacyDataModel> Get500PxPrivcacyDataModels() =>
           EnumHelper<FiveHundredPxPrivacyEnum>.GetValues()
           .Select(x => new PrivacyDataModel(x))
           .OrderBy(x => x.Title)
           .ToList();

        public static async Task<bool> TryUploadImageToServer(FiveHundredPxUploadParameters parameters, string filePath, OAuthCredentials authCredentials)
        {
            var result = false;
            // The metadata post must succeed first, because its reply carries the address the file
            // goes to.
            var response = await PostImageInformation(parameters, authCredentials);

            if (response.IsSuccessful)
            {
                response = await PostImageFile(response, filePath);
                result = response.IsSuccessful;
            }

            return result;
        }

        private static async Task<IRestResponse> PostImageInformation(FiveHundredPxUploadParameters parameters, OAuthCredentials authCredentials)
        {
            var client = new RestClient(PostPhotoUrl);
            var request = new RestRequest(Method.POST);

            request.AddParameterIfNotNull("name", parameters.Title);
            request.AddParameterIfNotNull("description", parameters.Description);
            // Category 0 (Uncategorized) is used when none is chosen.
            request.AddParameterIfNotNull("category", parameters.Category?.Id ?? 0);
            // Privacy likewise falls back to 0, which is Public.
            request.AddParameterIfNotNull("privacy", parameters.Privacy?.Id ?? 0);
            request.AddParameterIfNotNull("tags", parameters.Tags);
            // Ints box to non-null, so nsfw, category and privacy are always added, while null
            // strings are skipped.
            request.AddParameterIfNotNull("nsfw", parameters.NSFW);
            request.AddParameterIfNotNull("location", parameters.Location);
            request.AddParameterIfNotNull("auto_activate", "true");

            if (parameters.IncludeExif && parameters.ExifData != null)
            {
                var exif = parameters.ExifData;
                // Shutter speed goes out as a fraction string; the other numbers are sent as plain
                // values.
                var shutterSpeed = ValueConverterHelper.ConvertDoubleToFractionString(exif.ShutterSpeed);

                request.AddParameterIfNotNull("shutter_speed", shutterSpeed);
                request.AddParameterIfNotNull("focal_length", exif.FocalLength);
                request.AddParameterIfNotNull("aperture", exif.Aperture);
                request.AddParameterIfNotNull("iso", exif.ISO);
                request.AddParameterIfNotNull("camera", exif.Camera);
                request.AddParameterIfNotNull("lens", exif.Lens);
                request.AddParameterIfNotNull("taken_at", exif.DateTimeCreated.ToString(FullDateTimeStringFormat));
            }

            // All parameters must be added before this point so the signature, built from the
            // consumer and access keys and secrets, covers them.
            var authenticator = OAuth1Authenticator
                .ForProtectedResource(authCredentials.ConsumerKey, authCredentials.ConsumerSecret, authCredentials.AccessToken, authCredentials.AccessTokenSecret, OAuthSignatureMethod.HmacSha1);

            authenticator.Authenticate(client, request);

            return await client.ExecuteAsync(request);
        }

        private static async Task<IRestResponse> PostImageFile(IRestResponse response, string filePath)
        {
            // Expects presigned_post with url and fields; if it is missing, the lookup gives null,
            // the next indexing throws, and the exception leaves TryUploadImageToServer.
            var jObj = JObject.Parse(response.Content);
            var jPresignedPost = jObj["presigned_post"];
            string url = jPresignedPost["url"].ToString();
            var fields = jPresignedPost["fields"];
            var client = new RestClient(url);
            var request = new RestRequest(Method.POST);

            request.AlwaysMultipartFormData = true;

            // Each property of fields becomes one form field, so three properties give three
            // fields beside the file part.
            foreach (var item in fields.Children<JProperty>())
            {
                request.AddParameter(item.Name, item.Value);
            }

            var file = new FileInfo(filePath);
            // The whole file is read into memory before sending.
            var data = File.ReadAllBytes(file.FullName);

            request.AddFileBytes("file", data, file.Name, "application/x-gzip");

            return await client.ExecuteAsync(request);
        }

        /// <summary>
        /// Returns the request so calls chain; only a null value is skipped.
        /// </summary>
        private static IRestRequest AddParameterIfNotNull(this IRestRequest request, string name, object value)
        {
            if (value != null)
            {
                request.AddParameter(name, value);
            }

            return request;
        }
    }
}
